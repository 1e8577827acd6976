/*
 * Keeps a width-by-height array of tiles, indexed [x, y], that records which grid object occupies
 * each cell, and picks where an object asked for at a normalized 0..1 point may go.
 * FindAvailablePosition turns the point into a cell and clamps it into the grid. It then scans
 * toward lower and higher indices on each axis for the nearest cell whose state is Free or
 * InteractableFurniture, and keeps the closer of the two axis results. PlaceGridObject writes that
 * result into the tiles, releasing the object's old cells before claiming new ones. An object
 * covers Size consecutive cells along X, starting at its Position.
 */
using System;
using UnityEngine;

public class Grid
{
    /// <summary>
    /// World position of the grid anchor, stored for callers; no Grid method reads it.
    /// </summary>
    public Vector3 GridPosition { get; private set; }

    /// <summary>
    /// Height is the array's second dimension and Width its first, so tiles are addressed as
    /// _tiles[x, y].
    /// </summary>
    public int Height { get { return _tiles.GetLength(1); } }

    public int Width { get { return _tiles.GetLength(0); } }

    private readonly Tile[,] _tiles;

    public Grid(Tile[,] tiles, Vector3 gridPosition)
    {
        _tiles = tiles;
        GridPosition = gridPosition;
    }

    /// <summary>
    /// Public counterpart of IsOutGrid: true when X is in 0..Width-1 and Y is in 0..Height-1.
    /// </summary>
    public bool IsValidPosition(Position gridPosition)
    {
        return gridPosition.X >= 0 && gridPosition.X < Width && gridPosition.Y >= 0 && gridPosition.Y < Height;
    }

    /// <summary>
    /// Marked Serializable so Unity can serialize fields of this type; equality compares X and Y.
    /// </summary>
    [Serializable]
    public struct Position
    {
        public int X;
        public int Y;

        public Position(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

        public static Position operator +(Position pos1, Position pos2)
        {
            return new Position(pos1.X + pos2.X, pos1.Y + pos2.Y);
        }

        public static Position operator -(Position pos1, Position pos2)
        {
            return new Position(pos1.X - pos2.X, pos1.Y - pos2.Y);
        }

        /// <summary>
        /// Scales both axes; the direction scans multiply a unit step by a distance, e.g. (1,0)*3 =
        /// (3,0).
        /// </summary>
        public static Position operator *(Position pos1, int scalar)
        {
            return new Position(pos1.X * scalar, pos1.Y * scalar);
        }

        public static bool operator ==(Position pos1, Position pos2)
        {
            return pos1.Equals(pos2);
        }

        public static bool operator !=(Position pos1, Position pos2)
        {
            return !pos1.Equals(pos2);
        }

        /// <summary>
        /// Equal only to a boxed Position with the same X and Y; null or any other type gives
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != typeof(Position))
            {
                return false;
            }

            return (X == ((Position)obj).X) && (Y == ((Position)obj).Y);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", X, Y);
        }
    }

    /// <summary>
    /// Floors against the grid size, e.g. x 0.45 on a 6-wide grid gives floor(2.7) = 2; an input of
    /// exactly 1 or outside 0..1 gives a cell off the grid, which FindAvailablePosition clamps.
    /// </summary>
    private Position ConvertNormalizedToPosition(Vector2 normalizedPosition)
    {
        int x = Mathf.FloorToInt(normalizedPosition.x * Width);
        int y = Mathf.FloorToInt(normalizedPosition.y * Height);

        return new Position(x, y);
    }
    /// <summary>
    /// Gives the cell's lower corner in 0..1 units, e.g. column 2 of 6 gives 0.333; used to find
    /// where a point falls inside its cell.
    /// </summary>
    private Vector2 ConvertPositionToNormalized(Position position)
    {
        Vector2 result = new Vector2((float)position.X / (float)Width, (float)position.Y / (float)Height);
        return result;
    }

    
    /// <summary>
    /// Selects which axis FindAvailableClosestTileOnDirection scans.
    /// </summary>
    private enum Direction { Horizontal, Vertical }

    public enum PositionState : int
    {
        Out = 0, /* Position is not valid for current GridObject size */
        Busy = 1, /* Position is not Valid for current GridObject */
        Free = 2, /* Position is Free for current GridObject */
        /// <summary>
        /// Produced only by FindPositionState, for an animal over furniture that can accept it;
        /// IsUnvailable counts it as usable.
        /// </summary>
        InteractableFurniture = 3
    }


    /// <summary>
    /// Result of a search: the chosen cell and its state. When nothing was found, the state is Out
    /// and Position keeps its default (0, 0).
    /// </summary>
    public struct PositionInfo
    {
        public PositionState PositionState;
        public Position Position;

        public bool IsUnvailable()
        {
            return PositionState == PositionState.Busy || PositionState == PositionState.Out;
        }


        public override string ToString()
        {
            return "position : " + this.Position + " state : " + this.PositionState;
        }
    }
    
    /// <summary>
    /// Returns an unusable result (Out) when neither axis scan finds a cell; callers check the
    /// state before placing.
    /// </summary>
    public PositionInfo FindAvailablePosition(IGridObject gridObject, Vector2 normalizePosition)
    {
        PositionInfo bestPositionInfo;
        bestPositionInfo = new PositionInfo();

        Position position = ConvertNormalizedToPosition(normalizePosition);

        // A point beyond an edge is moved to the nearest border cell, so both scans start inside
        // the grid.
        if (IsOutGrid(position))
        {
            position = GetClosestPositionInGrid(position);
        }
        
        // Each scan moves along one axis only; diagonal cells are never tried.
        PositionInfo horiontalPositionInfo = FindAvailableClosestTileOnDirection (position, normalizePosition, gridObject, Direction.Horizontal);
        PositionInfo verticalPositionInfo = FindAvailableClosestTileOnDirection (position, normalizePosition, gridObject, Direction.Vertical);

        if(horiontalPositionInfo.IsUnvailable() && verticalPositionInfo.IsUnvailable())
        {
            bestPositionInfo = horiontalPositionInfo;
        }
        else if(horiontalPositionInfo.IsUnvailable() && !verticalPositionInfo.IsUnvailable())
        {
            bestPositionInfo = verticalPositionInfo;
            
        }
        else if(!horiontalPositionInfo.IsUnvailable() && verticalPositionInfo.IsUnvailable())
        {
        
            bestPositionInfo = horiontalPositionInfo;
            
        }
        else if(!horiontalPositionInfo.IsUnvailable() && !verticalPositionInfo.IsUnvailable())
        {
            // Both scans succeeded, so each is measured along its own axis and the shorter wins;
            // on a tie, e.g. |dx| 2 against |dy| 2, the vertical result wins.
            Position horDiff = horiontalPositionInfo.Position - position;

            if(Mathf.Abs(horDiff.X) < Mathf.Abs((verticalPositionInfo.Position - position).Y))
                bestPositionInfo = horiontalPositionInfo;
            else
                bestPositionInfo = verticalPositionInfo;
        }
        
        return bestPositionInfo;
    }
    
    /// <summary>
    /// The backward scan starts at distance 0, so a usable start cell wins at once; the forward
    /// scan starts at 1. If the nearest backward and forward hits are equally far, the side of the
    /// start cell that the point lies on decides.
    /// </summary>
    PositionInfo FindAvailableClosestTileOnDirection(Position position, Vector2 normalizedPosition, IGridObject gridObject, Direction direction)
    {
        PositionInfo result = new PositionInfo() { PositionState = PositionState.Out };
        
        bool find = false;
        // MaxValue marks a side as not found, so a side that did find a cell always wins the
        // comparison below.
        int rightMinStep = Int32.MaxValue;
        int leftMinStep = Int32.MaxValue;
        int targetStep = 0;
        
        int objectPosition, maxOnDirection;
        Position nextStep;
        int startingPosition;
        float normPos;
        float tilePos;

        if (direction == Direction.Horizontal)
        {
            objectPosition = position.X;
            nextStep = new Position(1, 0);
            maxOnDirection = Width;
            // Horizontally, the forward scan stops while the object's Size cells still fit: with
            // Width 6, X 1 and Size 2, i runs 1..3, and the last anchor, X 4, covers 4 and 5.
            // Vertically the object spans one row, so the bound is Height - Y - 1.
            startingPosition = gridObject.Size;
            normPos = normalizedPosition.x;
            tilePos = ConvertPositionToNormalized(position).x;
        }
        else
        {
            objectPosition = position.Y;
            nextStep = new Position(0, 1);
            maxOnDirection = Height;
            startingPosition = 1;
            normPos = normalizedPosition.y;
            tilePos = ConvertPositionToNormalized(position).y;
        }

        // Walks back to index 0 on this axis; the first cell that is neither Busy nor Out stops
        // the scan.
        for (int i = 0; i <= objectPosition; i++)
        {
            Position newPos = position - nextStep * i;
            PositionState state = FindPositionState(gridObject, newPos);

            if (state != PositionState.Busy && state != PositionState.Out)
            {
                find = true;
                leftMinStep = i;
                break;
            }
        }

        // The bound keeps anchors inside the grid and, on the horizontal axis, leaves room for the
        // object's width.
        for (int i = 1; i <= maxOnDirection - objectPosition - startingPosition; i++)
        {
            Position newPos = position + nextStep * i;
            PositionState state = FindPositionState(gridObject, newPos);

            if (state != PositionState.Busy && state != PositionState.Out)
            {
                find = true;
                rightMinStep = i;
                break;
            }
        }

        // The smaller distance wins; a backward hit is applied as a negative step.
        if (find)
        {
            if (leftMinStep > rightMinStep)
            {
                targetStep = rightMinStep;
            }
            else if(leftMinStep < rightMinStep)
            {
                targetStep = -leftMinStep;
            }
            else if (rightMinStep == leftMinStep)
            {
                // This is the fraction of a cell the point lies past the cell's lower edge. With
                // Width 6, point x 0.45 and cell 2 at 0.333, it is 0.117 / 0.167 = 0.7, which is
                // above 0.5, so the forward hit is taken.
                bool isLeftHalf = (normPos - tilePos) / (1f/ maxOnDirection ) <= 0.5f;
                targetStep = isLeftHalf ? -leftMinStep : rightMinStep;
            }
            
            result.Position = position + nextStep * targetStep;
            // The state is recomputed for the chosen cell, giving the Free or
            // InteractableFurniture state the scan accepted.
            result.PositionState = FindPositionState(gridObject, result.Position);
        }

        return result;
    }

    /// <summary>
    /// Clamps each coordinate on its own, e.g. (-2, 9) on a 6×6 grid becomes (0, 5); an in-grid
    /// position comes back unchanged.
    /// </summary>
    private Position GetClosestPositionInGrid(Position pos)
    {
        if (IsOutGrid(pos))
        {
            if (pos.X < 0)
            {
                pos.X = 0;
            }
            else if (pos.X >= Width)
            {
                pos.X = Width - 1;
            }

            if (pos.Y < 0)
            {
                pos.Y = 0;
            }
            else if (pos.Y >= Height)
            {
                pos.Y = Height - 1;
            }
        }

        return pos;
    }

    /// <summary>
    /// Out when the anchor cell is off the grid. Free when every covered cell is empty or already
    /// holds this same object. Otherwise Busy, unless an animal is over furniture that accepts it.
    /// </summary>
    PositionState FindPositionState(IGridObject gridObject, Position pos)
    {
        PositionState state = PositionState.Busy;

        if (IsOutGrid(pos))
        {
            state = PositionState.Out;
        }
        else if (CheckCoveredTilesAreFree(gridObject, pos))
        {
            state = PositionState.Free;
        }
        else
        {
            // Only animals can use furniture; for any other object an occupied cell stays Busy.
            IAnimalObject animal = gridObject as IAnimalObject;
            if (animal != null && IsOnAvailableFurniture(animal, pos))
            {
                state = PositionState.InteractableFurniture;
            }
        }

        return state;
    }

    /// <summary>
    /// Looks only at the anchor cell, which is inside the grid because FindPositionState checks
    /// IsOutGrid first. Furniture being dragged or dropped is never offered; otherwise
    /// CanReceiveAnimal decides.
    /// </summary>
    private bool IsOnAvailableFurniture(IAnimalObject animal, Position pos)
    {
        bool result = false;

        Tile tile = GetTileAtPos(pos);
        IFurnitureObject furnitureObject = tile.GridObject as IFurnitureObject;
        if (furnitureObject != null && furnitureObject.InteractiveFurniture != null &&
            !furnitureObject.BeingDragged && !furnitureObject.BeingDrop)
        {
            result = furnitureObject.InteractiveFurniture.CanReceiveAnimal(animal);
        }
        return result;
    }

    /// <summary>
    /// Checks Size cells from pos.X rightward on row pos.Y. An off-grid cell (null tile) or one
    /// held by another object fails; cells held by gridObject itself pass, so an object can move
    /// onto cells that overlap its current ones.
    /// </summary>
    private bool CheckCoveredTilesAreFree(IGridObject gridObject, Position pos)
    {
        bool result = true;
        for (int x = pos.X; x < pos.X + gridObject.Size; x++)
        {
            Tile tile = GetTileAtPos(new Position(x, pos.Y));

            if (tile == null || (tile.GridObject != null && tile.GridObject != gridObject))
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Busy or Out results leave the grid unchanged.
    /// </summary>
    public void PlaceGridObject(IGridObject gridObject, PositionInfo positionInfo)
    {
        IAnimalObject animal = gridObject as IAnimalObject;

        if (animal != null)
        {
            PlaceAnimal(animal, positionInfo);
        }
        else
        {
            // Any object that is not an IAnimalObject must implement IFurnitureObject, or this
            // cast throws InvalidCastException.
            PlaceFurniture((IFurnitureObject)gridObject, positionInfo);
        }
    }

    public void RemoveGridObject(IGridObject gridObject)
    {
        ClearGridFromObject(gridObject);
    }

    private void PlaceAnimal(IAnimalObject animal, PositionInfo positionInfo)
    {
        Position position = positionInfo.Position;

        switch (positionInfo.PositionState)
        {
            case (PositionState.Free):
                // FurnitureInUse must be null before RegisterObjectAtPos, so that
                // ClearGridFromObject releases the animal's old cells.
                if (animal.FurnitureInUse != null)
                {
                    animal.FurnitureInUse.RemoveAnimal(animal);
                    animal.FurnitureInUse = null;
                }
               RegisterObjectAtPos(animal, position);
               
                break;
            case (PositionState.InteractableFurniture):
                if (animal.FurnitureInUse != null)
                {
                    animal.FurnitureInUse.RemoveAnimal(animal);
                }

                    // overrideTile false keeps the furniture as the tile's occupant; only the
                    // animal's Position changes.
                    RegisterObjectAtPos(animal, position, false);

                    // The state InteractableFurniture means this tile holds furniture, so the cast
                    // finds it.
                    IFurnitureObject furniture = GetTileAtPos(position).GetGridObject<IFurnitureObject>();
                    furniture.InteractiveFurniture.AddAnimal(animal);
                    animal.FurnitureInUse = furniture.InteractiveFurniture;

                break;
        }
    }

    private void PlaceFurniture(IFurnitureObject furniture, PositionInfo positionInfo)
    {
        // Furniture is placed only on a Free result; its InteractiveFurniture, if any, then
        // refreshes its animals' position data.
        if (positionInfo.PositionState == PositionState.Free)
        {
            RegisterObjectAtPos(furniture, positionInfo.Position);

            if (furniture.InteractiveFurniture != null)
            {
                furniture.InteractiveFurniture.UpdateAnimalsPositionData();
            }
        } 
    }

    /// <summary>
    /// Order matters: the old cells are released using the object's current Position before that
    /// Position is overwritten. With overrideTile, the Size cells from pos rightward are claimed,
    /// and each must be inside the grid because GetTileAtPos returns null off it.
    /// </summary>
    private void RegisterObjectAtPos(IGridObject gridObject, Position pos, bool overrideTile = true)
    {
        ClearGridFromObject(gridObject);

        if (overrideTile)
        {
            for (int i = 0; i < gridObject.Size; i++)
            {
                Tile tile = GetTileAtPos(pos + new Position(i, 0));
                tile.GridObject = gridObject;
            }
        }

        gridObject.Position = pos;
    }

    /// <summary>
    /// Releases the Size cells from the object's stored Position, but only cells that still point
    /// to this object; off-grid cells are skipped. An animal with FurnitureInUse set releases
    /// nothing.
    /// </summary>
    private void ClearGridFromObject(IGridObject gridObject)
    {
       
        bool hasFurniture = false;
        if (gridObject is IAnimalObject)
        {
            if (((IAnimalObject) gridObject).FurnitureInUse != null)
                hasFurniture = true;
        }

        if (!hasFurniture)
        {
            for (int i = 0; i < gridObject.Size; i++)
            {
                Tile tile = GetTileAtPos(gridObject.Position + new Position(i, 0));

                if (tile != null)
                {
                    if (tile.GridObject == gridObject)
                        tile.GridObject = null;
                }
            }
        }
    }

    /// <summary>
    /// Registers an object at the Position it already carries; GridController.AddGridObject uses it
    /// when placeObject is set.
    /// </summary>
    public void PlaceObject(IGridObject gridObject)
    {
        RegisterObjectAtPos(gridObject, gridObject.Position);
    }

    /// <summary>
    /// Returns null for off-grid positions instead of indexing the array.
    /// </summary>
    public Tile GetTileAtPos(Position pos)
    {
        Tile result = (!IsOutGrid(pos)) ? _tiles[pos.X, pos.Y] : null;
        return result;
    }

    private bool IsOutGrid(Position pos)
    {
        bool result = !(pos.X >= 0 && pos.X < Width && pos.Y >= 0 && pos.Y < Height);
        return result;
    }
}

/*
 * Pairs a Grid with its GridVisualizer so that placement changes both the tile data and the scene.
 * The constructor builds the visuals at once. TryPlaceGridObject asks the grid for a position and,
 * only when one is usable, records it in the grid before showing it. Removal clears the grid and,
 * for a dragged or destroyed animal, detaches it from its furniture.
 */
using UnityEngine;

public class GridController
{
    public Grid Grid { get; private set; }
    
    public GridVisualizer GridVisualizer { get; private set; }

    public GridController(Grid grid, GridVisualizer gridVisualizer, TileVisualizer tilePrefab)
    {
        Grid = grid;

        GridVisualizer = gridVisualizer;
        GridVisualizer.Visualize(Grid, tilePrefab);
    }

    public void Deactivate()
    {
        GridVisualizer.Deactivate();
    }

    public void Activate()
    {
        GridVisualizer.Activate();
    }

    public bool TryPlaceGridObject(Vector2 position, GridObject gridObject, bool noBeingDragged = false)
    {
        bool result = false;
        Grid.PositionInfo positionInfo = Grid.FindAvailablePosition(gridObject, position);

        if (positionInfo.PositionState != Grid.PositionState.Busy &&
            positionInfo.PositionState != Grid.PositionState.Out)
        {
            Grid.PlaceGridObject(gridObject, positionInfo);
            GridVisualizer.PlaceGridObject(gridObject, positionInfo.Position, noBeingDragged);
            result = true;
        }

        return result;
    }

    public Transform GetCameraPoint()
    {
        return GridVisualizer.CameraPoint;
    }

    public void AddGridObject(GridObject gridObject,bool placeObject = false)
    {
        gridObject.AssignGridController(this);

        // Without placeObject the object only learns its controller; with it, its current Position
        // is written into the grid and shown.
        if (placeObject)
        {
            Grid.PlaceObject(gridObject);
            GridVisualizer.PlaceGridObject(gridObject, gridObject.Position);
        }
    }

    public void RemoveObject(GridObject gridObject)
    {
        Grid.RemoveGridObject(gridObject);

        var animalOnGrid = gridObject as AnimalOnGrid;
        if (animalOnGrid != null)
        {
            // The argument's static type is AnimalOnGrid, so this resolves to the private overload
            // below, not back to this method.
            RemoveObject(animalOnGrid);           
        }
    }
    
    private void RemoveObject(AnimalOnGrid animal)
    {
        // Furniture is notified and released only while the animal is being dragged or destroyed;
        // FurnitureInUse itself stays set.
        if (animal.BeingDragged || animal.BeingDestroyed)
        {
            if (animal.FurnitureInUse != null)
            {
                ((InteractiveFurniture)animal.FurnitureInUse).DoAnimalDragged(animal);
                ((InteractiveFurniture)animal.FurnitureInUse).DoAnimalOut(animal);
                animal.FurnitureInUse.RemoveAnimal(animal);
            }
        }
    }
}

/*
 * Builds the visible grid from a Grid and a tile prefab, then converts between grid positions and
 * world points. Visualize stores the prefab, works out the real-world area from the tile bounds,
 * and creates the ground (tiles and colliders), the walls and a dragging plane. Tile X grows along
 * +x and tile Y toward -z, starting from GridPosition, and raycast hits are mapped back the same
 * way. Activate, Deactivate and GetDraggingCollider forward to the ground and walls, so they need
 * Visualize to have run first.
 */
using UnityEngine;
using System;
using EasyEditor;
using ZenvoRix;

public class GridVisualizer : MonoBehaviour
{
    [SerializeField, Inspector(group = "Designer Settings", order = 0)]
    Transform cameraPoint = null;
    [SerializeField, Comment("Where furniture should pop-up")]
    Transform newObjectPoint = null;
    private GroundVisualizer groundVisualizer;
    private WallsVisualizer wallsVisualizer;
    private Grid grid;

    public Action<Grid.Position,int> OnTileInteraction;

    public Transform CameraPoint{ get{ return cameraPoint;} private set{cameraPoint = value;}}
    public Transform NewObjectPoint{ get{ return newObjectPoint;} private set{newObjectPoint = value;}}
    public TileVisualizer TilePrefab { get; private set; }
    public float GridRealWorldWidth { get; private set; }
    public float GridRealWorldHeight { get; private set; }
    /// <summary>
    /// Uses only the x size, so it assumes square tiles and needs TilePrefab set by Visualize.
    /// </summary>
    public float TileSize { get { return TilePrefab.Bounds.size.x; } }
    public Vector3 GridPosition { get; private set; }
    public DPPlaneController DraggingPlane { get; private set; }

    public void Activate()
    {
        groundVisualizer.Activate();
        wallsVisualizer.Activate();
    }

    public void Deactivate()
    {
        groundVisualizer.Deactivate();
        wallsVisualizer.Deactivate();
    }

    public Collider GetDraggingCollider()
    {
        return groundVisualizer.GetDraggingCollider();
    }

    [Inspector(group = "Designer Settings", order = 1)]
    [Comment("Will place the main camera at cameraPoint")]
    public void PlaceCamera()
    {
        // Copies both position and rotation from cameraPoint onto whatever Camera.main returns.
        Camera.main.transform.position = cameraPoint.position;
        Camera.main.transform.rotation = cameraPoint.rotation;
    }

    public void Visualize(Grid aGrid, TileVisualizer tileVisualizer)
    {
        // This must come before the size lines and CreateGround, because the ground instantiates
        // TilePrefab and sizes its colliders from GridRealWorldWidth and GridRealWorldHeight.
        Initialize(tileVisualizer);

        grid = aGrid;
        GridPosition = grid.GridPosition;
        // For example, a 6-wide grid with tile bounds of x = 1.5 gives 9 world units.
        GridRealWorldWidth = grid.Width * TilePrefab.Bounds.size.x;
        GridRealWorldHeight = grid.Height * TilePrefab.Bounds.size.z;

        CreateGround();
        CreateWalls();
        CreateSmallObjectDraggingPlane();
    }

    public void PlaceGridObject(GridObject gridObject,Grid.Position position, bool notBeingDragged = false)
    {
        gridObject.SetToGridTilePosition(GetTilePosition(position),notBeingDragged);
    }

    public Grid.Position GetPositionTouched(RaycastHit hit)
    {
        // Example: with GridPosition (0,0,0), a 9-unit width over 6 tiles and hit.x = 4, 4/9*6 =
        // 2.67 floors to 2. Y is measured downward in z. Hits outside the grid give negative or
        // out-of-range indices, because nothing clamps them.
        int x = Mathf.FloorToInt((hit.point.x - GridPosition.x) / GridRealWorldWidth * grid.Width);
        int y = Mathf.FloorToInt((GridPosition.z - hit.point.z) / GridRealWorldHeight * grid.Height);

        return new Grid.Position(x,y);
    }

    public Vector2 GetNormalizedPositionTouched(Vector3 position)
    {
        // Gives 0..1 across the grid area, with y rising as world z falls, and values outside that
        // range beyond the grid.
        float x = (position.x - GridPosition.x) / GridRealWorldWidth;
        float y = (GridPosition.z - position.z) / GridRealWorldHeight;

        return new Vector2(x,y);
    }

    #region private
    private void Initialize(TileVisualizer tileVisualizer)
    {
        TilePrefab = tileVisualizer;
    }

    private Vector3 GetTilePosition(Grid.Position position)
    {
        // Height comes from this object's transform, not from GridPosition.y.
        float y = transform.position.y;
        // This yields the tile's corner, matching TileVisualizer.SetInSpace. Position (2,1) with
        // 1.5-unit tiles gives GridPosition + (3, _, -1.5).
        float x = GridPosition.x + TilePrefab.Bounds.size.x * position.X;
        float z = GridPosition.z - TilePrefab.Bounds.size.z * position.Y;

        return new Vector3(x,y,z);
    }

    private void CreateGround()
    {
        groundVisualizer = GroundVisualizer.CreateGround(this, grid);
    }

    private void CreateWalls()
    {
        wallsVisualizer = WallsVisualizer.CreateWalls(GridRealWorldWidth,GridRealWorldHeight,GridPosition);
        // Parenting keeps the walls under this object. The ground parents itself in its own
        // Initialize.
        wallsVisualizer.transform.parent = transform;
    }

    private void CreateSmallObjectDraggingPlane()
    {
        DraggingPlane = new SODraggingPlaneCreator().CreatePlane(GridRealWorldWidth, GridRealWorldHeight, GridPosition);
        DraggingPlane.transform.parent = transform;
    }
    #endregion
}

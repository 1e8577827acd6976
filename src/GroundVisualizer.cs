/*
 * Creates the floor under a GridVisualizer. It adds a child object at the visualizer's origin and
 * one tile per grid cell. It then adds a solid box collider on the "Room" layer and a flat trigger
 * collider on the "GridDragPlane" layer for dragging. Activate and Deactivate only toggle the drag
 * trigger; the solid collider stays as it is. The visualizer's TilePrefab and real-world sizes
 * must be set before CreateGround runs.
 */
using UnityEngine;
using System;

public class GroundVisualizer : MonoBehaviour
{
    const float groundHeight = 1f;
    const float groundAdditionalLenght = 2f;
    private Grid grid;
    private BoxCollider gridCollisionCollider;
    private BoxCollider dragCollider;
    public GridVisualizer GridVisualizer{get;private set;}

    public static GroundVisualizer CreateGround(GridVisualizer gridVisualizer,Grid grid)
    {
        GameObject groundVisualizerHolder = new GameObject("GroundVisualizer");
        GroundVisualizer groundVisualizer = groundVisualizerHolder.AddComponent<GroundVisualizer>();
        groundVisualizer.Initialize(gridVisualizer,grid);
        return groundVisualizer;
    }

    public void Activate()
    {
        dragCollider.enabled = true;
    }

    public void Deactivate()
    {
        dragCollider.enabled = false;
    }

    public Collider GetDraggingCollider()
    {
        return dragCollider;
    }

    private void Initialize(GridVisualizer gridVisualizer, Grid grid)
    {
        this.grid = grid;
        GridVisualizer = gridVisualizer;
        transform.parent = this.GridVisualizer.transform;
        // Colliders are laid out in local space from this origin, extending along +x and -z.
        transform.localPosition = Vector3.zero;

        // The drag collider copies the ground collider's center and size, so
        // SetGridCollisionCollider must run before SetGridObjectDragCollider.
        CreateTiles();
        SetGridCollisionCollider();
        SetGridObjectDragCollider();
    }

    private void CreateTiles()
    {
        for (int i = 0; i < grid.Width; i++)
        {
            for (int j = 0; j < grid.Height; j++)
            {
                // Each copy positions itself in its own Initialize.
                TileVisualizer tile = Instantiate(GridVisualizer.TilePrefab);

                tile.Initialize(new Grid.Position(i,j),grid);
                tile.transform.parent = this.transform;
            }
        }
    }

    private void SetGridCollisionCollider()
    {
        gridCollisionCollider = gameObject.AddComponent<BoxCollider>();
        gameObject.layer = LayerMask.NameToLayer("Room");
        gridCollisionCollider.isTrigger = false;
        // Example: with a 9 by 6 grid the size is (9, 1, 6+2+3 = 11).
        gridCollisionCollider.size = new Vector3(GridVisualizer.GridRealWorldWidth , groundHeight, GridVisualizer.GridRealWorldHeight + groundAdditionalLenght + 3f);
        float posX = 0.5f * GridVisualizer.GridRealWorldWidth;
        float posZ = -0.5f * GridVisualizer.GridRealWorldHeight;
        // Continuing the example, the center is (4.5, -0.5, -3+1 = -2): the top face sits at local
        // y 0, and the box spans z from -7.5 to 3.5, past both grid edges.
        gridCollisionCollider.center = new  Vector3(posX,-0.5f * groundHeight,posZ + 0.5f * groundAdditionalLenght);

    }

    private void SetGridObjectDragCollider()
    {
        dragCollider = new GameObject ("dragCollider",new Type[]{ typeof(BoxCollider) }).GetComponent<BoxCollider>();
        dragCollider.transform.parent = this.transform;
        dragCollider.transform.localPosition = Vector3.zero;
        // Lifting the center by half the ground height puts the plane at the ground's top face,
        // for example (4.5, 0, -2).
        dragCollider.center = gridCollisionCollider.center + Vector3.up * 0.5f;
        // Zero height makes it a flat plane. In the example it is 18 wide and 77 deep, so drags
        // well beyond the grid still hit it.
        dragCollider.size = new Vector3(gridCollisionCollider.size.x * 2, 0f, gridCollisionCollider.size.z * 7);
        dragCollider.gameObject.layer = LayerMask.NameToLayer("GridDragPlane");
        dragCollider.isTrigger = true;
        // The marker lets code that hits this collider find the ground that owns it.
        dragCollider.gameObject.AddComponent<GridDraggingPlane>().GroundVisualizer = this;
    }
}

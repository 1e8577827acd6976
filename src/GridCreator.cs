/*
 * Scene component that builds one Grid of width × height empty tiles anchored at gridAnchor. It
 * wraps the grid, with the configured visualizer and tile prefab, in a GridController. Until then
 * it draws a translucent gizmo of the grid's footprint.
 */
using EasyEditor;
using UnityEngine;

public class GridCreator : MonoBehaviour
{
    [Inspector(rendererType = "InlineClassRenderer")]
    [SerializeField]private TileVisualizer tilePrefab;

    [Comment("The position of the left top corner of the Grid")]
    [SerializeField]private Transform gridAnchor;

    [Inspector(rendererType = "InlineClassRenderer")]
    [SerializeField]private GridVisualizer gridVisualizer;

    private bool gridCreated;

    private GridController gridController;

    [Inspector(group = "Designer Settings", groupDescription = "You can set the number of tiles the grid has on the height and width axes. You can also set the world size of the tiles in the Tile Prefab.")]
    public int height = 6;

    public int width = 6;

    /// <summary>
    /// Builds on the first call only; later calls return the same controller.
    /// </summary>
    public GridController CreateGrid()
    {
        if (!gridCreated)
        {
            gridCreated = true; 

            Grid grid = CreateGridData();
            gridController = new GridController(grid, gridVisualizer, tilePrefab);
        }

        return gridController;
    }

    private Grid CreateGridData()
    {
        // The first dimension is width (x) and the second height (y), matching Grid's Width and
        // Height.
        Tile[,] tiles = new Tile[width, height];

        for (int col = 0; col < width; col++)
        {
            for (int row = 0; row < height; row++)
            {
                tiles[col, row] = new Tile();
            }
        }

        Grid result = new Grid(tiles, gridAnchor.position);

        return result;
    }

    private void OnDrawGizmos()
    {
        if (!gridCreated)
        {
            Gizmos.color = new Color(0, 0, 1, 0.4f);

            // The anchor is the top-left corner, so the grid extends toward +x and -z. For
            // example, 1-unit tiles on a 6×6 grid give a centre at anchor.x + 3, anchor.z - 3 and
            // a 6 × 6 box of zero height.
            float xPos = (gridAnchor.position.x + (tilePrefab.Bounds.size.x * width) * .5f);
            float zPos = (gridAnchor.position.z - (tilePrefab.Bounds.size.z * height) * .5f);

            Gizmos.DrawCube(new Vector3(xPos, gridAnchor.position.y, zPos), new Vector3((tilePrefab.Bounds.size.x * width), 0, tilePrefab.Bounds.size.z * height));        
        }
    }
}

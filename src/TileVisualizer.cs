/*
 * A single grid tile. Initialize stores its grid position and grid once, places the tile from the
 * grid origin, and copies its bounds into a static value shared by all tiles. Bounds is
 * serialized, and its x and z sizes set the tile width and depth that GridVisualizer uses.
 * OnDrawGizmos draws a checkerboard cube, red where the tile holds a grid object.
 */
using UnityEngine;

public class TileVisualizer : MonoBehaviour
{
    /// <summary>
    /// Each Initialize overwrites this, so it holds the bounds of the most recently initialized
    /// tile.
    /// </summary>
    static Bounds _runtimeBounds;
    private Grid grid;
    private bool runtimeBoundRegistered = false;
    private bool initialized;
    
    [EasyEditor.Comment("You can modify the size of the tiles here. 'x' is the width, 'z' is the height.")]
    [SerializeField]
    private Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f,0f,1f));
    public Grid.Position Position { get; private set; }
    public Bounds Bounds { get { return bounds; } }

    public static Bounds GetRuntimeBounds() { return _runtimeBounds; }

    public void Initialize(Grid.Position position, Grid grid)
    {
        // A second call logs an error and changes nothing.
        if (!initialized)
        {
            initialized = true;

            Position = position;
            this.grid = grid;

            SetInSpace(this.grid.GridPosition);

            if (!runtimeBoundRegistered)
            {
                _runtimeBounds = Bounds;
            }
        }
        else
        {
            AR.Logger.LogError("This tile was already initialized.");
        }
    }

    private void SetInSpace(Vector3 gridPosition)
    {
        // This is the tile's corner. Example: position (2,1) with 1.5-unit bounds gives grid
        // origin + (3, 0, -1.5).
        this.transform.position = gridPosition 
            - Position.Y * Bounds.size.z * Vector3.forward 
                + Position.X * Bounds.size.x * Vector3.right;
    }

    void OnDrawGizmos()
    {
        var previousColor = Gizmos.color;

        // Otherwise the colour comes from parity: blue where X and Y share parity, cyan where they
        // differ.
        if (grid.GetTileAtPos(Position).GridObject != null)
        {
            Gizmos.color = new Color(1f, 0f, 0f, 1f);
        }
        else if ((Position.X % 2 == 0 && Position.Y % 2 == 0) ||
            (Position.X % 2 != 0 && Position.Y % 2 != 0))
        {
            Gizmos.color = new Color(0f, 0f, 1f, 1f);
        }
        else
        {
            Color cian = new Color(0f, 1f, 1f, 1f);
            Gizmos.color = cian;
            Gizmos.color = cian;
        }

        // Offsetting by half a tile centers the cube over the area the tile covers from its
        // corner.
        Gizmos.DrawCube(new Vector3(this.transform.position.x + Bounds.size.x * 0.5f,
                                    this.transform.position.y,
                                    this.transform.position.z - Bounds.size.z * 0.5f), Bounds.size);

        Gizmos.color = previousColor;
    }
}

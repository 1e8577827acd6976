/// <summary>
/// Builds box-collider walls on the Room layer along the left, right and back edges of a grid, each
/// wallHeight tall and wallThickness thick. CreateWalls makes a new GameObject, stores the grid
/// size and origin, builds the three walls as children, and then caches their colliders so Activate
/// and Deactivate can toggle them together.
/// </summary>
public class WallsVisualizer : UnityEngine.MonoBehaviour
{
    public const float wallHeight = 5;

    private const float wallThickness = 0.3f;

    private UnityEngine.Collider[] wallColliders;

    private float gridRealWorldWidth;
    private float gridRealWorldHeight;
    private UnityEngine.Vector3 gridPosition;

    public static WallsVisualizer CreateWalls(float gridRealWorldWidth, float gridRealWorldHeight, UnityEngine.Vector3 gridPosition)
    {
        var wallsVisualizer = new UnityEngine.GameObject("Walls").AddComponent<WallsVisualizer>();
        wallsVisualizer.gridRealWorldWidth = gridRealWorldWidth;
        wallsVisualizer.gridRealWorldHeight = gridRealWorldHeight;
        wallsVisualizer.gridPosition = gridPosition;

        wallsVisualizer.transform.position = gridPosition;
        wallsVisualizer.CreateLeftWall();
        wallsVisualizer.CreateRightWall();
        wallsVisualizer.CreateBackWall();

        wallsVisualizer.InitializeColliders();

        return wallsVisualizer;
    }

    public void Deactivate()
    {
        foreach (var wallCollider in wallColliders)
        {
            wallCollider.enabled = false;
        }
    }

    public void Activate()
    {
        foreach (var wallCollider in wallColliders)
        {
            wallCollider.enabled = true;
        }
    }

    /// <summary>
    /// The grid spans X from the origin to the origin plus width, and Z from the origin minus
    /// height up to the origin. This wall is centred half a thickness left of the minimum X edge,
    /// and its collider's Z size covers the full depth. For example, a height of 4 centres it 2
    /// behind the origin, spanning Z from -4 to 0.
    /// </summary>
    private void CreateLeftWall()
    {
        var go = new UnityEngine.GameObject("LeftWall", typeof(UnityEngine.BoxCollider));
        go.transform.parent = transform;
        var wallPosition = gridPosition - UnityEngine.Vector3.forward * (gridRealWorldHeight * 0.5f) +
                           UnityEngine.Vector3.up * wallHeight * 0.5f - UnityEngine.Vector3.right * wallThickness * 0.5f;

        go.transform.position = wallPosition;
        go.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
        var wallBoxCollider = go.GetComponent<UnityEngine.BoxCollider>();
        wallBoxCollider.size = new UnityEngine.Vector3(wallThickness, wallHeight, gridRealWorldHeight);
        wallBoxCollider.isTrigger = false;
        wallBoxCollider.gameObject.layer = (int) UnityEngine.LayerMask.NameToLayer("Room");
    }

    /// <summary>
    /// Mirrors the left wall at the far X edge, centred half a thickness beyond the origin plus
    /// width.
    /// </summary>
    private void CreateRightWall()
    {
        var go = new UnityEngine.GameObject("RightWall", typeof(UnityEngine.BoxCollider));
        go.transform.parent = transform;
        var wallPosition = gridPosition - UnityEngine.Vector3.forward * (gridRealWorldHeight * 0.5f) +
                           UnityEngine.Vector3.up * wallHeight * 0.5f +
                           UnityEngine.Vector3.right * (gridRealWorldWidth + wallThickness / 2f);
        go.transform.position = wallPosition;
        go.transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
        var wallBoxCollider = go.GetComponent<UnityEngine.BoxCollider>();
        wallBoxCollider.size = new UnityEngine.Vector3(wallThickness, wallHeight, gridRealWorldHeight);
        wallBoxCollider.isTrigger = false;
        wallBoxCollider.gameObject.layer = (int) UnityEngine.LayerMask.NameToLayer("Room");
    }

    /// <summary>
    /// Centred half a thickness beyond the grid's Z edge at the origin and halfway along its width.
    /// </summary>
    private void CreateBackWall()
    {
        var go = new UnityEngine.GameObject("BackWall", typeof(UnityEngine.BoxCollider));
        go.transform.parent = transform;
        // Rotated 90 degrees about Y, so the collider's Z size spans the grid width in world X.
        var wallPosition = gridPosition + UnityEngine.Vector3.forward * (wallThickness / 2f) +
                           UnityEngine.Vector3.up * wallHeight * 0.5f + UnityEngine.Vector3.right * gridRealWorldWidth * 0.5f;

        go.transform.position = wallPosition;
        go.transform.rotation = UnityEngine.Quaternion.Euler(0, 90, 0);
        var wallBoxCollider = go.GetComponent<UnityEngine.BoxCollider>();
        wallBoxCollider.size = new UnityEngine.Vector3(wallThickness, wallHeight, gridRealWorldWidth);
        wallBoxCollider.isTrigger = false;
        wallBoxCollider.gameObject.layer = (int) UnityEngine.LayerMask.NameToLayer("Room");
    }

    private void InitializeColliders()
    {
        // Collects the colliders of the child walls, so it must run after they are created or
        // Activate and Deactivate have nothing to toggle.
        wallColliders = GetComponentsInChildren<UnityEngine.Collider>();
    }
}

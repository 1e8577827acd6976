/*
 * Creates a DPPlaneController object centered on the grid's width, raised 3.5 units and moved
 * toward -z beyond the grid's far edge.
 */
using UnityEngine;
using ZenvoRix;

public class SODraggingPlaneCreator
{
    const float verticalPadding = 1f;
    const float horizontalPadding = 2f;
    const float offsetTowardCamera = 2f;
    const float verticalOffset = 1f;

    public DPPlaneController CreatePlane(float gridRealWorldWidth,float gridRealWorldHeight, Vector3 gridPosition)
    {
        var plane = new GameObject("DraggingPlane").AddComponent<DPPlaneController>();

        // Example: a 9 by 6 grid at the origin gives (4.5, 3.5, -8).
        Vector3 pos = gridPosition
            - Vector3.forward * (gridRealWorldHeight + offsetTowardCamera)
                + Vector3.up * 3.5f
                    + Vector3.right * gridRealWorldWidth * 0.5f;

        plane.plane = plane.transform;
        plane.transform.position = pos;
        plane.transform.rotation = Quaternion.Euler(0f,0f,0f);
        // Width is trimmed by the padding, for example 9 - 2 = 7; height is fixed at 4.
        plane.width = gridRealWorldWidth - horizontalPadding;
        plane.height = 4f;

        return plane;
    }
}

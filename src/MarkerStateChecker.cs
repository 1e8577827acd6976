using UnityEngine;

/// <summary>
/// Tells whether a card is framed well enough to copy its drawing: the card's plane (the video
/// mapping plane laid over the image target, a 10 by 10 unit plane scaled to the card) must lie
/// wholly inside the AR camera's view, leaving a margin, and face the camera within maxAngle
/// degrees. A horizontal card may use more of the screen's width, a vertical one more of its
/// height.
/// </summary>
public class MarkerStateChecker : MonoBehaviour
{
    private const float PlaneHalfSize = 5f;

    [SerializeField]
    private Camera arCamera;

    /// <summary>
    /// The plane over the card; this object when not set.
    /// </summary>
    [SerializeField]
    private Transform markerPlane;

    [SerializeField]
    private float maxAngle = 30f;

    /// <summary>
    /// Viewport margins (x: left and right, y: top and bottom) for horizontal and vertical cards.
    /// </summary>
    [SerializeField]
    private Vector2 horizontalMargin = new Vector2(0.02f, 0.05f);

    [SerializeField]
    private Vector2 verticalMargin = new Vector2(0.05f, 0.02f);

    public bool CheckMarkerIn(bool isHorizontal)
    {
        Camera cameraToCheck = GetCamera();
        if (cameraToCheck == null)
        {
            return false;
        }

        Transform plane = GetPlane();
        Vector2 margin = isHorizontal ? horizontalMargin : verticalMargin;
        Vector3 halfWidth = plane.right * (plane.localScale.x * PlaneHalfSize);
        Vector3 halfDepth = plane.forward * (plane.localScale.z * PlaneHalfSize);

        return IsInView(cameraToCheck, plane.position + halfWidth + halfDepth, margin)
            && IsInView(cameraToCheck, plane.position + halfWidth - halfDepth, margin)
            && IsInView(cameraToCheck, plane.position - halfWidth + halfDepth, margin)
            && IsInView(cameraToCheck, plane.position - halfWidth - halfDepth, margin);
    }

    public bool CheckAngle()
    {
        Camera cameraToCheck = GetCamera();
        if (cameraToCheck == null)
        {
            return false;
        }

        Transform plane = GetPlane();
        Vector3 toCamera = cameraToCheck.transform.position - plane.position;
        return Vector3.Angle(plane.up, toCamera) <= maxAngle;
    }

    private static bool IsInView(Camera cameraToCheck, Vector3 worldPoint, Vector2 margin)
    {
        Vector3 viewportPoint = cameraToCheck.WorldToViewportPoint(worldPoint);
        return viewportPoint.z > 0f
            && viewportPoint.x >= margin.x && viewportPoint.x <= 1f - margin.x
            && viewportPoint.y >= margin.y && viewportPoint.y <= 1f - margin.y;
    }

    private Camera GetCamera()
    {
        return arCamera != null ? arCamera : Camera.main;
    }

    private Transform GetPlane()
    {
        return markerPlane != null ? markerPlane : transform;
    }
}

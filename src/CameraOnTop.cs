using UnityEngine;

/// <summary>
/// A camera that draws only the OnTop layer over a scene camera (used for objects that must show
/// above the UI, such as a bottle being poured or an object over the trash bin). It follows the
/// camera it is set on as its child.
/// </summary>
public static class CameraOnTop
{
    private const string OnTopLayerName = "OnTop";

    private static Camera _onTopCamera;

    public static void SetCamera(Camera camera)
    {
        if (camera == null)
        {
            return;
        }
        if (_onTopCamera == null)
        {
            _onTopCamera = new GameObject("CameraOnTop").AddComponent<Camera>();
        }

        Transform onTopTransform = _onTopCamera.transform;
        if (onTopTransform.parent != camera.transform)
        {
            onTopTransform.SetParent(camera.transform);
            onTopTransform.localPosition = Vector3.zero;
            onTopTransform.localRotation = Quaternion.identity;
            onTopTransform.localScale = Vector3.one;
        }

        _onTopCamera.cullingMask = 1 << LayerMask.NameToLayer(OnTopLayerName);
        _onTopCamera.nearClipPlane = camera.nearClipPlane;
        _onTopCamera.enabled = true;
    }
}

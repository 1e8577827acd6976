using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Renders a camera into a render texture on demand and hands the picture to a callback (the
/// house thumbnail, the card texture extraction). The render texture matches the camera's pixel
/// size and lives only while the callback runs, so the callback reads what it needs from it
/// (RenderTexture.active + ReadPixels) before returning.
/// </summary>
public class SnapshotCamera : MonoBehaviour
{
    private Camera _camera;

    /// <summary>
    /// The camera on this object only renders for snapshots, so it is switched off here.
    /// </summary>
    public void Initialize()
    {
        _camera = GetComponent<Camera>();
        if (_camera != null)
        {
            _camera.enabled = false;
        }
    }

    /// <param name="camera">The camera to render from.</param>
    /// <param name="onDone">Receives the render texture.</param>
    /// <param name="keepCameraEnabled">Leave the camera on after the snapshot (otherwise it is
    /// switched off, as snapshot cameras only render on demand).</param>
    /// <param name="withDepthBuffer">Render with a depth buffer, needed for a 3D scene; a flat plane
    /// (the card's video mapping) does without.</param>
    /// <param name="immediately">Render at once instead of at the end of the frame, for when no
    /// further frame will come (the game is quitting).</param>
    public void TakeSnapshot(Camera camera, Action<Texture> onDone, bool keepCameraEnabled, bool withDepthBuffer, bool immediately)
    {
        if (immediately)
        {
            RenderSnapshot(camera, onDone, keepCameraEnabled, withDepthBuffer);
        }
        else
        {
            StartCoroutine(TakeSnapshotAtEndOfFrame(camera, onDone, keepCameraEnabled, withDepthBuffer));
        }
    }

    private IEnumerator TakeSnapshotAtEndOfFrame(Camera camera, Action<Texture> onDone, bool keepCameraEnabled, bool withDepthBuffer)
    {
        yield return new WaitForEndOfFrame();
        RenderSnapshot(camera, onDone, keepCameraEnabled, withDepthBuffer);
    }

    private void RenderSnapshot(Camera camera, Action<Texture> onDone, bool keepCameraEnabled, bool withDepthBuffer)
    {
        RenderTexture renderTexture = new RenderTexture(camera.pixelWidth, camera.pixelHeight, withDepthBuffer ? 24 : 0);
        RenderTexture previousTarget = camera.targetTexture;

        camera.targetTexture = renderTexture;
        camera.Render();
        camera.targetTexture = previousTarget;
        camera.enabled = keepCameraEnabled;

        if (onDone != null)
        {
            onDone(renderTexture);
        }

        Destroy(renderTexture);
    }
}

using System;
using ZenvoRix;
using UnityEngine;

/// <summary>
/// Takes a snapshot from a fixed point in the busiest room and crops it to a fixed aspect ratio for
/// the house thumbnail.
/// </summary>
public class GamePictureSaver : MonoBehaviour
{
    public System.Action<Texture2D> OnPictureReady;

    [Serializable]
    private struct SnapshotPoint
    {
        public RoomPosition roomPosition;
        public Transform point;

        public SnapshotPoint(RoomPosition roomPosition, Transform point)
        {
            this.roomPosition = roomPosition;
            this.point = point;
        }
    }

    [SerializeField]
    private SnapshotCamera snapshotCamera;

    [SerializeField]
    private SnapshotPoint[] snapshotPoint;

    /// <summary>
    /// The reference resolution value we want to crop the final image to.
    /// That way it always keep the same aspect ratio no matter the device ratio.
    /// </summary>
    [SerializeField]
    private Vector2 resolutionReference = new Vector2(583, 247);

    public void TakePicture(bool gameQuitting = false)
    {

        // Nothing is taken in the Windows editor, so OnPictureReady never fires there and
        // subscribers stay attached.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            snapshotCamera.Initialize();
            // If no point matches the room, this returns a default struct with a null transform,
            // and the next line throws.
            SnapshotPoint sp = GetSnapshotPoint();
            transform.position = sp.point.position;
            transform.rotation = sp.point.rotation;
            snapshotCamera.TakeSnapshot(snapshotCamera.GetComponent<Camera>(), HandleOnScreenshotDone, false, true, gameQuitting);
        }
    }

    private void HandleOnScreenshotDone(Texture texture)
    {
        if (OnPictureReady != null)
            OnPictureReady(GetCroppedTexture(texture));
    }

    /// <summary>
    /// The width or the height is cut so that width/height equals resolutionReference, around the
    /// texture's centre. For example, a 1920x1080 texture keeps width 1920 and gives height
    /// (int)(1080 * 0.4237 / 0.5625) = 813.
    /// </summary>
    private Texture2D GetCroppedTexture(Texture texture)
    {
        // first save current RenderTexture
        var temp = RenderTexture.active;

        // set the current RenderTexture to the one we want to save
        RenderTexture.active = texture as RenderTexture;

        // create new Texture2D cropped to reference resolution ratio
        Texture2D snappedImg = new Texture2D(Mathf.Min(texture.width, (int)(texture.width * (resolutionReference.x / resolutionReference.y) / (texture.width / (float)texture.height))),
            Mathf.Min(texture.height, (int)(texture.height * (resolutionReference.y / resolutionReference.x) / (texture.height / (float)texture.width))), TextureFormat.RGB24, false);

        // read from current RenderTexture , cropped to Texture2D
        snappedImg.ReadPixels(new Rect((int)((texture.width - snappedImg.width) / 2f), (int)((texture.height - snappedImg.height) / 2f), snappedImg.width, snappedImg.height), 0, 0);

        //save the texture
        snappedImg.Apply();

        // restore the current RenderTexture
        RenderTexture.active = temp;

        return snappedImg;
    }

    private SnapshotPoint GetSnapshotPoint()
    {
        // The camera goes to the snapshot point of the room that holds the most grid objects.
        RoomPosition rp = HouseController.Instance.GetRoomWithMostGridObjects();
        return GetSnapshotPoint(rp);
    }

    private SnapshotPoint GetSnapshotPoint(RoomPosition roomPosition)
    {
        SnapshotPoint sp = new SnapshotPoint();
        // The first entry for the room wins.
        for (int i = 0; i < snapshotPoint.Length; ++i)
        {
            if (snapshotPoint[i].roomPosition == roomPosition)
            {
                sp = snapshotPoint[i];
                break;
            }
        }

        return sp;
    }
}

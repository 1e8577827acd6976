using UnityEngine;
using System;

[Serializable]
public class CardToFollowLogic : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField]
    private Camera originCam;
    [SerializeField]
    private Camera destCam;
    public Camera DestCam
    {
        get { return destCam; }
        private set { ; }
    }

    [SerializeField]
    private ScanHandler scanHandler;

    [SerializeField]
    private GameObject dummy;

	#endregion

	private HeadController headController;

	public void Init()
    {
        scanHandler.OnARTargetFollowingEvent += OnARTargetFollowingEventHandler;
        scanHandler.OnARTargetLostEvent += OnARTargetLostEvenHandler;
    }

	public void SetHeadController(HeadController headController){
		this.headController = headController;

	}

    /// <summary>
    /// Projects the tracked card into the second camera's view so the head can turn toward where
    /// the card appears on screen.
    /// </summary>
    private void OnARTargetFollowingEventHandler(ArTarget arTarget)
    {
        // Get the screen position of the object following the AR marker in the origin camera
        Vector3 objectPos = originCam.WorldToScreenPoint(arTarget.transform.position);
        // Set the dummy's position at that distance from the destination camera
        Vector3 dummyPos = new Vector3(objectPos.x, objectPos.y, destCam.nearClipPlane + 0.5f);
        // Calculate the world position in the destination camera
        Vector3 dummyPosInDestCam = destCam.ScreenToWorldPoint(dummyPos);
        // Lies nearClipPlane plus 0.5 units in front of destCam, at the card's screen x and y.
        dummy.transform.position = dummyPosInDestCam;

        headController.FollowTarget(dummy.transform);
    }

    /// <summary>
    /// Losing the card sends the head back to facing the camera.
    /// </summary>
    private void OnARTargetLostEvenHandler(ArTarget arTarget)
    {
		headController.FollowCamera ();
    }
}

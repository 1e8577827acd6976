/*
 * Moves the main camera between a zoomed-out house view and individual rooms. Initialize must run
 * first: it collects the ZoomInCollider children, calls Init on each and subscribes to their touch
 * event. Without that step, ZoomOut only logs an error. Touching a room's collider disables all
 * colliders, passes the room to HouseController.DoZoomIn and marks the state ZoomIn. ZoomOut
 * tweens or snaps the camera back to unzoomPoint and can re-enable the colliders.
 */
using UnityEngine;
using System.Collections;
using System;
using ZenvoRix;
using DG.Tweening;

public class HouseZoomer : MonoBehaviour
{
	#region Zoom state

	public enum ZoomState
	{
		ZoomIn, ZoomOut
	}

	private ZoomState _zoomState = ZoomState.ZoomOut;
	public ZoomState zoomState
	{
		get
		{
			return _zoomState;
		}
	}

	#endregion

	#region Speeds

	/// <summary>
	/// Duration in seconds of the zoom-out move and rotation tweens.
	/// </summary>
	private const float zoomSpeed = 1;

	#endregion

	#region Colliders

	[SerializeField]
	private Transform unzoomPoint;
	private ZoomInCollider[] zoomInColliders;

	#endregion

	#region Delegate

	private HouseController houseControllerDelegate;

	#endregion

	#region Control

	/// <summary>
	/// Guards against collecting the colliders and subscribing to them twice.
	/// </summary>
	private bool initiate;

	public void Initialize(HouseController houseControllerDelegate)
	{

		if (!initiate)
		{
			zoomInColliders = GetComponentsInChildren<ZoomInCollider>();
			InitZoomInColliders();

			this.houseControllerDelegate = houseControllerDelegate;
			initiate = true;
		}
	}

	public void ZoomOut(bool instantly = false, bool activateZoomColliders = true)
	{
		if (initiate)
		{
			// The state changes to ZoomOut only after the frame ends, so code running later in
			// this frame still sees the previous state.
			StartCoroutine(DelaySetZoomOutStatus());

			if (instantly)
			{
				Camera.main.transform.position = unzoomPoint.position;
				Camera.main.transform.rotation = unzoomPoint.rotation;
				if (activateZoomColliders)
				{
					SetZoomInCollidersEnabled(true);
				}
			}
			else
			{
				// Position and rotation tween together with the same duration and easing; the
				// colliders below are enabled at once, while the camera is still moving.
				Camera.main.transform.DOMove(unzoomPoint.position, zoomSpeed, false).SetEase(Ease.OutQuart);
				Camera.main.transform.DORotate(unzoomPoint.rotation.eulerAngles, zoomSpeed).SetEase(Ease.OutQuart);

				if (activateZoomColliders)
				{
					SetZoomInCollidersEnabled(true);
				}
			}
		}
		else
		{
			AR.Logger.LogError("You need to initiate the delegate first by calling Initiate(HouseController houseControllerDelegate.");
		}
	}

	private IEnumerator DelaySetZoomOutStatus()
	{
		yield return new WaitForEndOfFrame();

		_zoomState = ZoomState.ZoomOut;
	}

	#endregion

	#region Zoom in colliders

	private void InitZoomInColliders()
	{
		for (int i = 0; i < zoomInColliders.Length; i++)
		{
			zoomInColliders [i].Init ();
			zoomInColliders [i].OnTouch += HandleZoomInColliderTouched;
		}
	}

	private void HandleZoomInColliderTouched(RoomPosition roomPosition)
	{
		// Stops any camera tween, such as an unfinished zoom-out, before the zoom-in starts.
		Camera.main.transform.DOKill(false);

		SetZoomInCollidersEnabled(false);
		houseControllerDelegate.DoZoomIn(roomPosition, true);
		_zoomState = ZoomState.ZoomIn;
	}

	public void SetZoomInCollidersEnabled(bool enabled)
	{
		for (int i = 0; i < zoomInColliders.Length; i++)
		{
			zoomInColliders[i].SetZoomInCollidersEnabled(enabled);
		}
	}

	public void SetZoomInTouchEnabled()
	{
		for (int i = 0; i < zoomInColliders.Length; i++)
		{
			zoomInColliders[i].SetZoomInTouchEnabled();
		}
	}

	public void SetZoomInTouchDisabled()
	{
		for (int i = 0; i < zoomInColliders.Length; i++)
		{
			zoomInColliders[i].SetZoomInTouchDisabled();
		}
	}

	#endregion

	#region

	private void OnDestroy()
	{
		if (Camera.main != null)
		{
			Camera.main.transform.DOKill(false);
		}
	}

	#endregion
}

/// <summary>
/// Sits on each room's clickable area and reports that room's position when touched. Init caches
/// the Collider. Touches arrive only after SetZoomInTouchEnabled adds the handler to the
/// DPRaycastReceiver; calling it twice subscribes the handler twice.
/// </summary>
public class ZoomInCollider : MonoBehaviour
{
	[SerializeField]
	private RoomPosition roomPosition;

	private Collider myCollider;

	public Action<RoomPosition> OnTouch;

	#region

	public void Init()
	{
		myCollider = GetComponent<Collider>();
	}

	/// <summary>
	/// Forwards a raycast touch as this collider's room position.
	/// </summary>
	private void HandleOnTouch(DPRaycastHit touch)
	{
		if (OnTouch != null)
		{
			OnTouch(roomPosition);
		}
    }

    #endregion

    #region Colliders

    public void SetZoomInCollidersEnabled(bool enabled)
    {
        // Relies on the collider cached by Init.
        myCollider.enabled = enabled;
    }

    public void SetZoomInTouchEnabled()
    {
        GetComponent<DPRaycastReceiver>().OnTouch += HandleOnTouch;
    }

    public void SetZoomInTouchDisabled()
    {
        GetComponent<DPRaycastReceiver>().OnTouch -= HandleOnTouch;
    }

    #endregion
}

/*
 * Splits touches on an object into drags and clicks while activated. Activate turns off DPDrag's
 * automatic drag and listens to every DPRaycastReceiver in the children. A touch that moves far
 * enough forces a drag start. A touch released without moving is passed as a click to the nearest
 * IClickReceiver above this object. Initialize must run before Activate.
 */
using UnityEngine;
using ZenvoRix;

public class ClickTransferer : MonoBehaviour, IInitializable
{
    /// <summary>
    /// Compared with the squared touch movement divided by screen width. On a 1080-wide screen, a
    /// move of 11 units gives 121/1080 ≈ 0.11, which starts a drag; 10 gives about 0.093, which
    /// does not.
    /// </summary>
    private const float minDragDistance = 0.1f;

    private ZenvoRix.DPRaycastReceiver[] touchReceivers;
    private ZenvoRix.DPDrag drag;
    private bool activated = false;
    private ZenvoRix.DPRaycastHit _raycastHit;

    private bool wasDragged = false;

    public bool Activated
    {
        get { return this.activated; }
    }

    public void Activate()
    {
        if (!this.activated)
        {
            this.drag.DisableAutomaticDrag();
            for (int n = 0; n < this.touchReceivers.Length; n++)
            {
                this.touchReceivers[n].OnTouch += HandleOnTouch;
            }
            this.activated = true;
        }
    }

    public void Deactivate()
    {
        if (this.activated)
        {
            this.drag.EnableAutomaticDrag();

            for (int n = 0; n < this.touchReceivers.Length; n++)
            {
                this.touchReceivers[n].OnTouch -= HandleOnTouch;
            }
            this.activated = false;
        }
    }

    public void Initialize()
    {
        this.touchReceivers = GetComponentsInChildren<ZenvoRix.DPRaycastReceiver>();
        this.drag = GetComponent<ZenvoRix.DPDrag>();
    }



    private void HandleOnTouch(ZenvoRix.DPRaycastHit raycastHit)
    {
        // Stops listening for new touches, so only this touch is tracked until it is released.
        for (int n = 0; n < this.touchReceivers.Length; n++)
        {
            this.touchReceivers[n].OnTouch -= HandleOnTouch;
        }

        ZenvoRix.DPInput.Instance.OnTouchUp += HandleOnTouchUp;
        ZenvoRix.DPInput.Instance.OnTouching += HandleOnTouching;

        this._raycastHit = raycastHit;
    }

    private void HandleOnTouching(ZenvoRix.DPTouch touch)
    {
		// Once the drag starts, movement is no longer checked; the touch-up handler still runs to
		// clear state.
		if(this._raycastHit.touch == touch && Vector2.SqrMagnitude(this._raycastHit.touch.touchPosition - this._raycastHit.touch.startPosition) / Screen.width > minDragDistance)
        {
            ZenvoRix.DPInput.Instance.OnTouching -= HandleOnTouching;
            this.wasDragged = true;
            this.drag.ForceStartDragging(_raycastHit);
        }
    }
    private void HandleOnTouchUp(ZenvoRix.DPTouch touch)
    {
        // Another finger lifted: tracking goes on for the touch that started it.
        if (this._raycastHit.touch != touch)
        {
            return;
        }
        ZenvoRix.DPInput.Instance.OnTouching -= HandleOnTouching;
        ZenvoRix.DPInput.Instance.OnTouchUp -= HandleOnTouchUp;

        // Touch listening is restored only if Deactivate was not called during the touch.
        if(activated)
        {
            for (int n = 0; n < this.touchReceivers.Length; n++)
            {
                this.touchReceivers[n].OnTouch += HandleOnTouch;
            }
        }
        if (!this.wasDragged)
        {
            IClickReceiver receiver = FindParentClickReceiver(this.transform);
            if (receiver != null)
            {
                receiver.ReceiveClick(touch);
            }
        }
        // Reset so the next touch starts out as a click.
        this.wasDragged = false;
    }

    /// <summary>
    /// The search begins at the parent, so a receiver on this object itself is not found; it
    /// returns null at the root.
    /// </summary>
    IClickReceiver FindParentClickReceiver(Transform transform)
    {
        IClickReceiver receiver = null;
        if (transform.parent != null)
        {
            receiver = transform.parent.GetComponent<IClickReceiver>();
            if (receiver == null)
            {
                receiver = FindParentClickReceiver(transform.parent);
            }
        }
        return receiver;

    }

    private void OnDestroy()
    {
        // DPInput may already be gone during shutdown, so the handlers are removed only when it
        // still exists.
        if (ZenvoRix.DPInput.Instance != null)
        {
            ZenvoRix.DPInput.Instance.OnTouchUp -= HandleOnTouchUp;
            ZenvoRix.DPInput.Instance.OnTouching -= HandleOnTouching;
        }
    }
}

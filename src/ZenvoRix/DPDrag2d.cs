/*
 * Makes a Rigidbody2D object draggable by touch. Init hooks the receiver's OnTouch. A touch
 * records the finger and camera, subscribes to DPInput's move and release events, and drops
 * OnTouch so only one drag runs at a time. Each move by the same finger turns the touch into a
 * world target and passes it to the lerper. Without physics the result is written to the
 * transform. With physics, FixedUpdate applies it as a force. Release undoes the subscriptions,
 * lets the lerper set the drift and raises OnDragStop. Update and FixedUpdate then apply the
 * after-release motion. While locked, the finger is still tracked, but moves and start/stop
 * callbacks are held back.
 */
using EasyEditor;
using UnityEngine;

namespace ZenvoRix
{
	[RequireComponent(typeof(Rigidbody2D))]
	public class DPDrag2d : MonoBehaviour
	{
		public enum Offset
		{
			None,
			InitialTouchOffset,
			CustomOffset
		}

		public delegate void DragHandler(DPDrag2d drag);

		public DPBasicDragObjectLerper2d dragObjectLerper;

		public bool usePhysics;

		public bool showAdvancedOptions;

		public DPRaycastReceiver2d customTouchReceiver;

		public Offset offsetType;

		public bool clampIntoScreen = true;

		public Vector2 customOffset = Vector2.zero;

		public Color gizmoColor = Color.cyan;

		public float gizmoSize = 0.2f;

		public bool moveAfterRelease = true;

		protected DPTouch currentTouch;

		protected Camera raycastCamera;

		protected DPRaycastCamera dpRaycastCamera;

		protected Vector2 initialOffset;

		private Transform dragTransform;

		private Rigidbody2D dragRigidbody;

		private bool dragRigidbodyIsKinematic;

		private DPRaycastReceiver2d touchReceiver;

		private bool isInitialized;

		private bool draggingEnabled;

		private Vector3 lastCurrentPos;

		private bool wasDragging;

		private bool _isLocked;

		public event DragHandler OnDragStart;

		public event DragHandler OnDragging;

		public event DragHandler OnDragStop;

		public DPTouch CurrentTouch => currentTouch;

		/// <summary>
		/// A drag is in progress exactly while currentTouch is non-null: HandleOnTouch sets it and
		/// HandleOnReleaseAnywhere clears it.
		/// </summary>
		public bool userDragging => currentTouch != null;

		public DPRaycastReceiver2d TouchReceiver => touchReceiver;

		public bool IsInitialized => isInitialized;

		private Vector2 GetTargetPosition()
		{
			Vector2 vector = currentTouch.touchPosition;
			switch (offsetType)
			{
			case Offset.InitialTouchOffset:
				// The offset is removed in screen space before conversion. Example: grabbing at
				// (500, 300) an object drawn at (480, 290) gives offset (20, 10), so the object
				// keeps its grab point instead of snapping its centre to the finger.
				vector -= initialOffset;
				return raycastCamera.ScreenToWorldPoint(vector);
			case Offset.CustomOffset:
				// Unlike the initial offset, the custom offset is added in world units after
				// conversion.
				return (Vector2)raycastCamera.ScreenToWorldPoint(vector) + customOffset;
			default:
				return raycastCamera.ScreenToWorldPoint(vector);
			}
		}

		protected virtual void ApplySpecificBehaviourOnTouch(DPRaycastHit? raycastHit)
		{
			// Remembers that the body was kinematic so OnDragComplete can restore it; forces only
			// act on a non-kinematic body.
			if (usePhysics && dragRigidbody.isKinematic)
			{
				dragRigidbodyIsKinematic = true;
				dragRigidbody.isKinematic = false;
			}
		}

		protected virtual void ApplySpecificBehaviourOnReleased(DPTouch releasedTouch)
		{
			dragObjectLerper.OnEndDrag(releasedTouch);
		}

		protected virtual void ApplySpecificBehaviourOnUpdateWhileDragging()
		{
			if (!usePhysics)
			{
				Vector2 vector = dragObjectLerper.MoveOnUpdateWhenDragged(dragTransform.position, GetTargetPosition());
				dragTransform.position = dragTransform.position.CopyChangeXY(vector.x, vector.y);
			}
		}

		protected virtual void ApplySpecificBehaviourOnUpdateWhenNotDragged()
		{
			if (!usePhysics)
			{
				Vector2 vector = dragObjectLerper.MoveOnUpdateWhenNotDragged(dragTransform.position);
				dragTransform.position = dragTransform.position.CopyChangeXY(vector.x, vector.y);
			}
		}

		protected virtual void ApplySpecificBehaviourOnFixedUpdateWhileDragging()
		{
			if (usePhysics)
			{
				Vector2 vector = dragObjectLerper.MoveOnFixedUpdateWhenDragged(dragTransform.position, GetTargetPosition());
				// These two values let the first not-dragged fixed step after release apply the
				// release force.
				lastCurrentPos = dragTransform.position;
				wasDragging = true;
				// The body is not moved directly: its velocity is zeroed and it is pushed by the
				// step toward the lerper's position, scaled by 15.
				Vector2 enter = vector - new Vector2(dragTransform.position.x, dragTransform.position.y);
				Vector2 v = dragTransform.position.CopyChangeXY(vector.x, vector.y);
				if (clampIntoScreen)
				{
					v = ClampIntoScreen(v, raycastCamera);
				}
				dragRigidbody.velocity = Vector2.zero;
				dragRigidbody.AddForce(enter * 15f, ForceMode2D.Force);
			}
		}

		protected virtual void ApplySpecificBehaviourOnFixedUpdateWhenNotDragged()
		{
			// wasDragging is cleared here, so the release force is applied once per drag.
			if (usePhysics && wasDragging)
			{
				dragObjectLerper.MoveOnFixedUpdateWhenNotDragged(dragRigidbody, lastCurrentPos, dragTransform.position);
				wasDragging = false;
			}
		}

		public bool isLocked
		{
			get
			{
				return _isLocked;
			}
			private set
			{
				_isLocked = value;
			}
		}

		public void Lock()
		{
			isLocked = true;
		}

		public void Unlock()
		{
			isLocked = false;
		}

		/// <summary>
		/// Finishes a drag whose touch arrived while locked: HandleOnTouch already stored the
		/// finger and subscribed, but skipped the offset and OnDragStart, which run here.
		/// </summary>
		public virtual void UnlockAndHandleOnTouch()
		{
			Unlock();
			if (offsetType == Offset.InitialTouchOffset)
			{
				initialOffset = CalculateInitialOffset();
			}
			ApplySpecificBehaviourOnTouch(null);
			if (OnDragStart != null)
			{
				OnDragStart(this);
			}
		}

		/// <summary>
		/// Runs once; later calls are ignored. A lerper is created only when none was serialized. A
		/// DPRaycastReceiver2d must exist on this object, or customTouchReceiver must be set.
		/// </summary>
		public void Init(IDPRaycastReceiver2dLayerProxy layerProxy = null)
		{
			if (!isInitialized)
			{
				dragTransform = base.transform;
				dragRigidbody = GetComponent<Rigidbody2D>();
				if (dragObjectLerper == null)
				{
					dragObjectLerper = new DPBasicDragObjectLerper2d();
				}
				dragObjectLerper.Init();
				// A customTouchReceiver takes precedence over the receiver on this object.
				touchReceiver = ((!customTouchReceiver) ? GetComponent<DPRaycastReceiver2d>() : customTouchReceiver);
				// A null proxy is replaced by the receiver itself in the receiver's Start, if that
				// runs after this call.
				touchReceiver.sortingLayerProxy = layerProxy;
				touchReceiver.OnTouch += HandleOnTouch;
				isInitialized = true;
				draggingEnabled = true;
			}
		}

		protected void OnDestroy()
		{
			if (touchReceiver != null)
			{
				touchReceiver.OnTouch -= HandleOnTouch;
			}
			// Removes the DPInput handlers in case the object is destroyed mid-drag.
			if (DPInput.Instance != null)
			{
				DPInput.Instance.OnTouching -= HandleOnTouching;
				DPInput.Instance.OnTouchUp -= HandleOnReleaseAnywhere;
			}
		}

		protected void Update()
		{
			// Release drift runs every frame while no finger is down; it is gated by
			// draggingEnabled but not by the lock.
			if (isInitialized && moveAfterRelease && !userDragging && draggingEnabled)
			{
				ApplySpecificBehaviourOnUpdateWhenNotDragged();
			}
		}

		protected void FixedUpdate()
		{
			if (isInitialized)
			{
				// Locking or disabling pauses physics movement; wasDragging stays set, so a
				// pending release force is applied once dragging resumes.
				if (_isLocked || !draggingEnabled)
				{
					return;
				}
				if (userDragging)
				{
					ApplySpecificBehaviourOnFixedUpdateWhileDragging();
				}
				else
				{
					ApplySpecificBehaviourOnFixedUpdateWhenNotDragged();
				}
			}
		}

		protected void HandleOnTouch(DPRaycastHit raycastHit)
		{
			if (userDragging)
			{
				return;
			}
			// Leaving OnTouch blocks a second finger from restarting the drag; the remove-then-add
			// pairs keep exactly one DPInput subscription each.
			touchReceiver.OnTouch -= HandleOnTouch;
			DPInput.Instance.OnTouching -= HandleOnTouching;
			DPInput.Instance.OnTouching += HandleOnTouching;
			DPInput.Instance.OnTouchUp -= HandleOnReleaseAnywhere;
			DPInput.Instance.OnTouchUp += HandleOnReleaseAnywhere;
			currentTouch = raycastHit.touch;
			// The camera that saw the touch is used for all later screen-to-world conversions in
			// this drag.
			dpRaycastCamera = raycastHit.camera.GetComponent<DPRaycastCamera>();
			raycastCamera = raycastHit.camera;
			if (!isLocked)
			{
				if (offsetType == Offset.InitialTouchOffset)
				{
					initialOffset = CalculateInitialOffset();
				}
				ApplySpecificBehaviourOnTouch(raycastHit);
				if (OnDragStart != null)
				{
					OnDragStart(this);
				}
			}
		}

		protected void HandleOnTouching(DPTouch touch)
		{
			if (!isLocked && draggingEnabled)
			{
				// Only the finger that started the drag moves the object; other fingers' events
				// are ignored.
				if (touch.fingerId == currentTouch.fingerId)
				{
					currentTouch = touch;
					ApplySpecificBehaviourOnUpdateWhileDragging();
					if (OnDragging != null)
					{
						OnDragging(this);
					}
				}
			}
		}

		protected void HandleOnReleaseAnywhere(DPTouch touch)
		{
			// Releases by other fingers are ignored; subscriptions are undone even while locked,
			// but the lerper's release step and OnDragStop are skipped then.
			if (currentTouch.fingerId == touch.fingerId)
			{
				raycastCamera = null;
				touchReceiver.OnTouch += HandleOnTouch;
				DPInput.Instance.OnTouching -= HandleOnTouching;
				DPInput.Instance.OnTouchUp -= HandleOnReleaseAnywhere;
				currentTouch = null;
				if (!isLocked)
				{
					ApplySpecificBehaviourOnReleased(touch);
					OnDragComplete();
				}
			}
		}

		public void StartDraggingByCode(DPRaycastHit hit)
		{
			HandleOnTouch(hit);
		}

		protected void OnDragComplete()
		{
			if (usePhysics && dragRigidbodyIsKinematic)
			{
				dragRigidbody.isKinematic = dragRigidbodyIsKinematic;
			}
			if (OnDragStop != null)
			{
				OnDragStop(this);
			}
		}

		protected void CancelDrag()
		{
			OnDragComplete();
		}

		protected virtual void ApplyClamping()
		{
			if (clampIntoScreen && raycastCamera != null)
			{
				Vector2 vector = dragTransform.position;
				Vector2 vector2 = ClampIntoScreen(vector, raycastCamera);
				// Approximately keeps float noise from counting as clamping; a real correction
				// tells the lerper, which may drop the remaining momentum.
				bool flag = !Mathf.Approximately(vector.x, vector2.x) || !Mathf.Approximately(vector.y, vector2.y);
				if (flag)
				{
					dragObjectLerper.OnClamping();
					dragTransform.position = dragTransform.position.CopyChangeXY(vector2.x, vector2.y);
				}
			}
		}

		public void ReCalculateInitialOffset()
		{
			initialOffset = CalculateInitialOffset();
		}

		private Vector2 CalculateInitialOffset()
		{
			// Reads the finger's current position from DPInput, not the stored touch, and needs
			// raycastCamera, which is set only during a drag.
			Vector2 vector = raycastCamera.WorldToScreenPoint(dragTransform.position);
			return DPInput.GetTouch(currentTouch.fingerId).touchPosition - vector;
		}

		protected Vector2 ClampIntoScreen(Vector2 position, Camera cam)
		{
			// Viewport coordinates run 0 to 1 across the view, so clamping there pins the point to
			// the visible edge; e.g. (1.3, 0.5) becomes (1, 0.5) before converting back.
			Vector2 vector = cam.WorldToViewportPoint(position);
			vector.x = Mathf.Clamp01(vector.x);
			vector.y = Mathf.Clamp01(vector.y);
			Vector2 result = cam.ViewportToWorldPoint(vector);
			return result;
		}

		private void OnDrawGizmosSelected()
		{
			if (offsetType == Offset.CustomOffset)
			{
				Gizmos.color = gizmoColor;
				// A touch at world point P targets P + customOffset, so the sphere marks where a
				// finger must be for the object to stay at its current position.
				Gizmos.DrawSphere(base.transform.position - (Vector3)customOffset, gizmoSize);
			}
		}

		public void SetEnabled(bool draggingEnabled)
		{
			if (this.draggingEnabled != draggingEnabled)
			{
				this.draggingEnabled = draggingEnabled;
				if (draggingEnabled)
				{
					touchReceiver.OnTouch += HandleOnTouch;
				}
				else
				{
					// Disabling mid-drag first runs the normal release path, so listeners still
					// get OnDragStop unless the drag is locked.
					if (userDragging)
					{
						HandleOnReleaseAnywhere(currentTouch);
					}
					touchReceiver.OnTouch -= HandleOnTouch;
				}
			}
		}
	}
}

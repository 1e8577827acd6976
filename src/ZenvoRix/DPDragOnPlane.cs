/*
 * Moves a draggable object along the surface of a plane controller, using the drag base class's
 * touch, update, fixed-update, release and clamping hooks. While a touch is held, each Update
 * raycasts the touch onto the surface to get a target, optionally clamps it into the plane bounds,
 * and hands it to the lerper. Without physics the returned position is written to the transform at
 * once. With physics the target is stored and the next FixedUpdate applies the lerper's velocity
 * change to the rigidbody. When the raycast finds no point, or after release, the lerper's
 * decaying release motion is used instead.
 */
using EasyEditor;
using UnityEngine;

namespace ZenvoRix
{
	public class DPDragOnPlane : DPDrag
	{
		[Inspector(group="Basic Settings")][SerializeField]
		private DPPlaneController _planeController;
		private Vector3 _planeControllerForward;
		/// <summary>
		/// Setting the controller caches its plane's forward vector. It then resets alignment,
		/// surface offset, bounds and screen clamping, and the lerper's constantSpeed, frame window
		/// and speedToSurface to their defaults, and re-runs Init. The value and dragObjectLerper
		/// must both be non-null, since the setter uses both.
		/// </summary>
		public DPPlaneController planeController
		{
			get{return _planeController;}
			set
			{
				_planeController = value;
				_planeControllerForward = _planeController.plane.transform.forward;
				SetupDragOnPlane(_planeController);
			}
		}

		[HideInInspector]
		public DPBasicDragObjectLerper dragObjectLerper;

		[HideInInspector]
		public bool alignObjectWithPlane;

		[HideInInspector][SerializeField] private bool _keepOffsetFromSurface;
		/// <summary>
		/// Toggling registers this object with, or removes it from, the plane controller's surface
		/// association; with no controller only the flag changes.
		/// </summary>
		public bool keepOffsetFromSurface
		{
			get{return _keepOffsetFromSurface;}
			set
			{
				_keepOffsetFromSurface = value;
				if(_planeController != null)
				{
					if(_keepOffsetFromSurface)
						_planeController.AssociateDraggedObjectWithSurface(this);
					else
						_planeController.DisassociateDraggedObjectFromSurface(this);
				}
			}
		}

		[HideInInspector]
		public bool clampIntoPlaneBounds;

		protected Vector3 initialTouchOffset;
		/// <summary>
		/// Target from the latest Update raycast; FixedUpdate moves the physics body toward it, and
		/// release clears it.
		/// </summary>
		private Vector3? targetPosition;

		/// <summary>
		/// Set when a physics drag loses its raycast target, so FixedUpdate runs the not-dragged
		/// slowdown until a target is found again.
		/// </summary>
		private bool simulateNotDraggingOnFixedUpdate;
		private Vector3 currentPosition;
		/// <summary>
		/// Position at the last surface check; starts at the origin.
		/// </summary>
		private Vector3 lastPosition = Vector3.zero;

		protected override void Awake()
		{
			base.Awake();

			Init();
		}

		/// <summary>
		/// A default lerper is created only when none is assigned, so a configured lerper keeps its
		/// settings; the plane controller is initialised only when present.
		/// </summary>
		private void Init()
		{
			if(dragObjectLerper == null)
				dragObjectLerper = new DPBasicDragObjectLerper();

			dragObjectLerper.Init();
			if(_planeController != null)
			{
				_planeController.Init();
				_planeControllerForward = _planeController.plane.transform.forward;
			}
		}

		/// <summary>
		/// Hides the base OnDestroy with new; outside play mode neither the base teardown nor the
		/// disassociation runs.
		/// </summary>
		protected new void OnDestroy()
		{
			if(Application.isPlaying)
			{
				base.OnDestroy();
				if(_planeController != null)
					_planeController.DisassociateDraggedObjectFromSurface(this);
			}
		}

		private Vector3? GetTargetPositionOnSurface(bool checkOnlyIntoPlaneBounds = false)
		{
			Vector2 touchPosition = currentTouch.touchPosition;
			// When the base class keeps the initial touch offset, the raycast uses the touch
			// position shifted back by that offset.
			if(keepInitialTouchOffset)
				touchPosition -= initialOffset;

			return _planeController.RaycastTouchPointOnSurface(touchPosition, raycastCamera, this, checkOnlyIntoPlaneBounds);
		}

		protected override void ApplySpecificBehaviourOnTouch(DPRaycastHit raycastHit)
		{
			if(_planeController != null)
			{
				if(_keepOffsetFromSurface)
					_planeController.RefreshDraggedObjectOffsetPlane(this);

				if(alignObjectWithPlane)
					cacheTransform.forward = _planeController.plane.transform.forward;
			}
		}

		protected override void ApplySpecificBehaviourOnUpdateWhileDragging()
		{
			CheckIsInSurface();

			if(_planeController != null)
			{
				// Bounds-restricted raycasting is requested only when clampIntoPlaneBounds is on
				// and the object is off the surface or outside the bounds. An object inside the
				// bounds raycasts freely, and its target is then clamped by ClampIntoPlane below.
				bool clampIntoBounds = clampIntoPlaneBounds;
				bool positionIntoPlane = isInSurface && _planeController.CheckPointIntoPlaneBounds(cacheTransform.position, this);
				if(!clampIntoPlaneBounds || positionIntoPlane)
					clampIntoBounds = false;

				targetPosition = GetTargetPositionOnSurface(clampIntoBounds);

				if(targetPosition != null)
				{
					simulateNotDraggingOnFixedUpdate = false;

					if(clampIntoPlaneBounds)
						targetPosition = ClampIntoPlane(targetPosition.Value);

					// With physics the Update call returns null, so nothing moves here and the
					// motion comes from FixedUpdate.
					if(dragObjectLerper.usePhysics)
						UpdateForce(dragObjectLerper.MoveOnUpdateWithPhysicsWhenDragged(targetPosition));
					else
						UpdatePosition(dragObjectLerper.MoveOnUpdateWithoutPhysicsWhenDragged(cacheTransform.position, targetPosition, isInSurface));
				}
				else
				{
					// No surface point under the touch, so the object coasts as if released.
					SimulateNotDragging();
				}
			}
		}

		private void SimulateNotDragging()
		{
			if(dragObjectLerper.usePhysics)
				simulateNotDraggingOnFixedUpdate = true;
			else
				UpdatePosition(dragObjectLerper.MoveOnUpdateWithoutPhysicsWhenNotDragged(cacheTransform.position));
		}

		protected override void ApplySpecificBehaviourOnUpdateWhenNotDragged()
		{
			// Skipped when reduceSpeedAfterReleaseFactor is exactly 1.
			if(_planeController != null && dragObjectLerper.reduceSpeedAfterReleaseFactor != 1)
			{
				if(dragObjectLerper.usePhysics)
					UpdateForce(dragObjectLerper.MoveOnUpdateWithPhysicsWhenNotDragged());
				else
					UpdatePosition(dragObjectLerper.MoveOnUpdateWithoutPhysicsWhenNotDragged(cacheTransform.position));
			}
		}

		protected override void ApplySpecificBehaviourOnFixedUpdateWhileDragging()
		{
			// A physics drag without a target falls through to the released behaviour.
			if(simulateNotDraggingOnFixedUpdate)
			{
				ApplySpecificBehaviourOnFixedUpdateWhenNotDragged();
				return;
			}

			CheckIsInSurface();

			if(targetPosition != null)
			{
				// Without physics the fixed-update call returns null, so only the physics branch
				// moves the object here.
				if(dragObjectLerper.usePhysics)
					UpdateForce(dragObjectLerper.MoveOnFixedUpdateWithPhysicsWhenDragged(cacheTransform.position, targetPosition, isInSurface, myRigidbody.velocity));
				else
					UpdatePosition(dragObjectLerper.MoveOnFixedUpdateWithoutPhysicsWhenDragged(targetPosition));
			}
		}

		protected override void ApplySpecificBehaviourOnFixedUpdateWhenNotDragged()
		{
			if(dragObjectLerper.usePhysics)
				UpdateForce(dragObjectLerper.MoveOnFixedUpdateWithPhysicsWhenNotDragged(myRigidbody.velocity));
			else
				UpdatePosition(dragObjectLerper.MoveOnFixedUpdateWithoutPhysicsWhenNotDragged());
		}

		protected override void ApplySpecificBehaviourOnReleased(DPTouch touchScreenPos)
		{
			// Clearing the target before OnEndDrag leaves later FixedUpdates nothing to chase.
			targetPosition = null;
			dragObjectLerper.OnEndDrag(touchScreenPos);
		}

		private void UpdatePosition(Vector3? possibleCurrentPosition)
		{
			if(possibleCurrentPosition.HasValue)
				cacheTransform.position = possibleCurrentPosition.Value;
		}

		private void UpdateForce(Vector3? possibleForceToApply)
		{
			if(possibleForceToApply.HasValue)
			{
				// VelocityChange ignores mass, so the lerper's vector is added straight onto the
				// velocity; angular velocity is zeroed on every application.
				myRigidbody.AddForce(possibleForceToApply.Value, ForceMode.VelocityChange);
				myRigidbody.angularVelocity = Vector3.zero;
			}
		}

		private void CheckIsInSurface()
		{
			if(_planeController != null)
			{
				currentPosition = cacheTransform.position;
				// The surface test is redone only after the object has moved more than 0.5 units
				// since the last test; until then isInSurface keeps its previous value.
				if(Vector3.Distance(lastPosition, currentPosition) > 0.5f)
				{
					lastPosition = currentPosition;
					isInSurface = _planeController.InSurface(currentPosition, this);
				}
			}
		}

		private Vector3 ClampIntoPlane(Vector3 positionToClamp)
		{
			if(clampIntoPlaneBounds)
				return _planeController.SetIntoBounds(positionToClamp, this);
			else
				return cacheTransform.position;
		}

		/// <summary>
		/// When the base class clamps, a physics body is put to sleep and the lerper's momentum and
		/// samples are cleared, so no release motion continues after the clamp.
		/// </summary>
		protected override bool ApplyClamping()
		{
			if(base.ApplyClamping())
			{
				if(dragObjectLerper.usePhysics)
					myRigidbody.Sleep();

				dragObjectLerper.OnClamping();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Refreshes the surface offset plane whenever gizmos are drawn, including in the editor.
		/// </summary>
		void OnDrawGizmos()
		{
			if(_planeController != null)
			{
				_planeController.RefreshDraggedObjectOffsetPlane(this);
			}
		}

		public void RefreshDragPlane()
		{
			_planeController.Refresh();
		}

		/// <summary>
		/// keepOffsetFromSurface is assigned through its property, so the default false also
		/// disassociates this object from the controller. Init runs last, so the lerper and
		/// controller start from the new values.
		/// </summary>
		private void SetupDragOnPlane(DPPlaneController planeController, bool alignObjectWithPlane = false, bool keepOffsetFromSurface = false, bool clampIntoPlaneBounds = false, bool clampIntoScreen = false, bool constantSpeed = false, int dragAverageFramesWindow = 10, float maxSpeedOnRelease = 1, float reduceSpeedAfterReleaseFactor = 0.1f, float speedToSurface = 99)
		{
			this.alignObjectWithPlane = alignObjectWithPlane;
			this.keepOffsetFromSurface = keepOffsetFromSurface;
			this.clampIntoPlaneBounds = clampIntoPlaneBounds;
			this.clampIntoScreen = clampIntoScreen;
			dragObjectLerper.constantSpeed = constantSpeed;
			dragObjectLerper.dragAverageFramesWindow = dragAverageFramesWindow;
			dragObjectLerper.speedToSurface = speedToSurface;

			Init();
		}
	}
}

/*
 * Turns a drag target into per-frame motion for a dragged object: either a new position to assign
 * or, with physics, a velocity change to apply. Without physics the Update variants do the work,
 * and with physics the FixedUpdate variants do; the other variants return null, which callers
 * treat as no change. lastProgress holds the latest step vector and the queue holds recent step
 * lengths. OnEndDrag turns these into a capped release momentum that the not-dragged calls then
 * let decay, and OnClamping wipes both. Init must run before the first drag update or release,
 * because it creates the queue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenvoRix
{
	[System.Serializable]
	public class DPBasicDragObjectLerper
	{
		[HideInInspector]
		public bool constantSpeed;
		[HideInInspector]
		public bool usePhysics;

		[HideInInspector]
		public float dragSpeed = 10f;
		[HideInInspector]
		public float maxSpeedOnRelease = 1f;
		/// <summary>
		/// Used two ways. Without physics, each not-dragged call scales the release step by 0.5 +
		/// 0.5 * (1 - factor), so 0.1 gives 0.95. With physics, each fixed step removes this
		/// fraction of the velocity, so 0.1 keeps 90%.
		/// </summary>
		[HideInInspector][Range(0f, 1f)]
		public float reduceSpeedAfterReleaseFactor = 0.1f;
		[HideInInspector]
		public float speedToSurface = 99f;
		/// <summary>
		/// Number of recent step lengths kept for the release average; older samples are dropped
		/// from the front of the queue.
		/// </summary>
		[HideInInspector]
		public int dragAverageFramesWindow = 10;

		protected Queue<float> draggingProgressAverages;
		/// <summary>
		/// Last step applied while dragging without physics, reused as per-call momentum after
		/// release.
		/// </summary>
		protected Vector3 lastProgress = Vector3.zero;

		public virtual void Init()
		{
			draggingProgressAverages = new Queue<float>(dragAverageFramesWindow);
		}

		public virtual void Destroy()
		{
		}

		public virtual Vector3? MoveOnUpdateWithoutPhysicsWhenDragged(Vector3 currentPos, Vector3? targetPos, bool isOnSurface)
		{
			Vector3 vectorToTarget = targetPos.HasValue ? targetPos.Value - currentPos : Vector3.zero;

			// The sample is the previous call's step length, because lastProgress is only updated
			// by the interpolation that follows.
			draggingProgressAverages.Enqueue(lastProgress.magnitude);
			while(draggingProgressAverages.Count > dragAverageFramesWindow)
				draggingProgressAverages.Dequeue();

			return InterpolateWithNoPhysicsWhenDragged(currentPos, vectorToTarget, isOnSurface);
		}

		public Vector3? MoveOnUpdateWithoutPhysicsWhenNotDragged(Vector3 currentPosition)
		{
			return InterpolateWithNoPhysicsWhenNotDragged(currentPosition);
		}

		public Vector3? MoveOnFixedUpdateWithoutPhysicsWhenNotDragged()
		{
			return null;
		}

		public Vector3? MoveOnFixedUpdateWithoutPhysicsWhenDragged(Vector3? targetPos)
		{
			return null;
		}

		protected virtual Vector3 InterpolateWithNoPhysicsWhenDragged(Vector3 currentPos, Vector3 vectorToTarget, bool isOnSurface)
		{
			// In the default case the step is a fixed share of the remaining vector: with
			// fixedDeltaTime 0.02 and dragSpeed 10 it is 20%, so a target 2 units away gives a 0.4
			// step.
			Vector3 nextStepVector = Vector3.zero;

			// Off the surface the step has a fixed length of fixedDeltaTime * speedToSurface, for
			// example 0.02 * 99 = 1.98 units, which the clamp below cuts to the remaining
			// distance.
			if(!isOnSurface)
				nextStepVector = vectorToTarget.normalized * (Time.fixedDeltaTime * speedToSurface);
			else if(constantSpeed)
			{
				// The step has a fixed length of fixedDeltaTime * dragSpeed, whatever the distance.
				// Within 0.01 units it snaps onto the target, and lastProgress keeps its previous
				// value.
				if(vectorToTarget.magnitude > 0.01f)
					nextStepVector = vectorToTarget.normalized * (Time.fixedDeltaTime * dragSpeed);
				else
					return currentPos + vectorToTarget;
			}
			else
				nextStepVector = vectorToTarget.normalized * vectorToTarget.magnitude * (Time.fixedDeltaTime * dragSpeed);

			// Stops any step from overshooting: a step longer than the remaining vector becomes
			// exactly that vector.
			nextStepVector = ClampNextStepVector(nextStepVector, vectorToTarget);
			lastProgress = nextStepVector;

			return currentPos + nextStepVector;
		}

		public virtual Vector3? MoveOnUpdateWithPhysicsWhenDragged(Vector3? targetPos)
		{
			return null;
		}

		public virtual Vector3? MoveOnUpdateWithPhysicsWhenNotDragged()
		{
			return null;
		}

		public virtual Vector3? MoveOnFixedUpdateWithPhysicsWhenDragged(Vector3 currentPos, Vector3? targetPos, bool isOnSurface, Vector3 currentVelocity)
		{
			// targetPos must have a value here; DPDragOnPlane only calls this while a target is
			// set.
			Vector3 distanceToTarget = targetPos.Value - currentPos;
			return InterpolateWithPhysicsWhenDragged(distanceToTarget, isOnSurface, currentVelocity);
		}

		public Vector3? MoveOnFixedUpdateWithPhysicsWhenNotDragged(Vector3 currentVelocity)
		{
			return InterpolateWithPhysicsWhenNotDragged(currentVelocity);
		}

		protected virtual Vector3? InterpolateWithPhysicsWhenDragged(Vector3 distanceToTarget, bool isOnSurface, Vector3 currentVelocity)
		{
			float moveSpeed = !isOnSurface ? speedToSurface : dragSpeed;
			// Desired velocity is proportional to distance: 1 unit away with fixedDeltaTime 0.02
			// and dragSpeed 10 gives 0.02 * 10 * 10 = 2 units per second. Returning desired minus
			// current, applied as a velocity change, sets the velocity to the desired one.
			Vector3 desiredVelocity = distanceToTarget.normalized * distanceToTarget.magnitude * (Time.fixedDeltaTime * moveSpeed * 10f);
			return desiredVelocity - currentVelocity;
		}

		protected virtual Vector3? InterpolateWithPhysicsWhenNotDragged(Vector3 currentVelocity)
		{
			// Applied as a velocity change, this removes the factor's share of the velocity each
			// fixed step.
			return -currentVelocity * reduceSpeedAfterReleaseFactor;
		}

		private Vector3 ClampNextStepVector(Vector3 nextStepVector, Vector3 vectorToTarget)
		{
			if(nextStepVector.magnitude > vectorToTarget.magnitude)
				return vectorToTarget;

			return nextStepVector;
		}

		protected virtual Vector3? InterpolateWithNoPhysicsWhenNotDragged(Vector3 currentPosition)
		{
			// With the default factor of 0.1 the momentum shrinks to 95% per call; a factor of 1
			// halves it.
			lastProgress *= 0.5f + 0.5f * (1f - reduceSpeedAfterReleaseFactor);
			return currentPosition + lastProgress;
		}

		public void OnEndDrag(DPTouch touchScreenPos)
		{
			float averageProgress = 0;

			// With no samples the average cap is skipped and only maxSpeedOnRelease applies.
			if(draggingProgressAverages.Count > 0)
			{
				foreach(var progressSample in draggingProgressAverages)
					averageProgress += progressSample;
				averageProgress /= draggingProgressAverages.Count;

				// Caps the release momentum at the average recent step length, so one long final
				// step does not set the release speed.
				lastProgress = Vector3.ClampMagnitude(lastProgress, averageProgress);
			}

			if(lastProgress.magnitude > maxSpeedOnRelease)
				lastProgress = Vector3.ClampMagnitude(lastProgress, maxSpeedOnRelease);

			// Clearing makes the next drag's average start from empty.
			draggingProgressAverages.Clear();
		}

		public void OnClamping()
		{
			// Zeroing stops any release drift once the object has been clamped.
			lastProgress = Vector3.zero;
			draggingProgressAverages.Clear();
		}
	}
}

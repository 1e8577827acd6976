/*
 * Computes where a dragged 2D object should be on each frame. While dragging, each step moves
 * dragSpeed times the frame delta along the offset to the target, without overshooting. Each step
 * is saved in lastProgress, and its length goes into a rolling queue of the last
 * dragAverageFramesWindow steps. On release, OnEndDrag caps lastProgress to the average step
 * length and then to maxSpeedOnRelease. After that, the non-physics path keeps adding a shrinking
 * lastProgress each frame, while the physics path turns it into one force on a Rigidbody2D. Init
 * must run before any drag method, since it creates the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenvoRix
{
	[Serializable]
	public class DPBasicDragObjectLerper2d
	{
		[HideInInspector]
		public float dragSpeed = 10f;

		[HideInInspector]
		public bool constantSpeed;

		[HideInInspector]
		public bool stopMovementWhenClamping;

		[HideInInspector]
		public float maxSpeedOnRelease = 1f;

		[HideInInspector]
		[Range(0f, 1f)]
		public float reduceSpeedAfterReleaseFactor = 0.1f;

		/// <summary>
		/// Number of recent step lengths averaged on release; Init uses it as the queue's starting
		/// capacity and the drag methods trim the queue back to it.
		/// </summary>
		[HideInInspector]
		public int dragAverageFramesWindow = 10;

		protected Queue<float> draggingProgressAverages;

		/// <summary>
		/// Last step vector: written by every dragged step, reused and shrunk after release, and
		/// zeroed by OnClamping.
		/// </summary>
		protected Vector2 lastProgress = Vector2.zero;

		public virtual void Init()
		{
			draggingProgressAverages = new Queue<float>(dragAverageFramesWindow);
		}

		public virtual void Destroy()
		{
		}

		public virtual Vector2 MoveOnUpdateWhenDragged(Vector2 currentPos, Vector2 targetPos)
		{
			Vector2 vectorToTarget = targetPos - currentPos;
			Vector2 result = InterpolateWithNoPhysicsWhenDragged(currentPos, vectorToTarget);
			draggingProgressAverages.Enqueue(lastProgress.magnitude);
			// Keeps only the newest dragAverageFramesWindow lengths, so the release average
			// reflects the last few frames of motion.
			while (draggingProgressAverages.Count > dragAverageFramesWindow)
			{
				draggingProgressAverages.Dequeue();
			}
			return result;
		}

		public virtual Vector2 MoveOnUpdateWhenNotDragged(Vector2 currentPos)
		{
			return InterpolateWithNoPhysicsWhenNotDragged(currentPos);
		}

		public Vector2 MoveOnFixedUpdateWhenDragged(Vector2 currentPos, Vector2 targetPos)
		{
			Vector2 vectorToTarget = targetPos - currentPos;
			Vector2 result = InterpolateWithPhysicsWhenDragged(currentPos, vectorToTarget);
			draggingProgressAverages.Enqueue(lastProgress.magnitude);
			while (draggingProgressAverages.Count > dragAverageFramesWindow)
			{
				draggingProgressAverages.Dequeue();
			}
			return result;
		}

		public void MoveOnFixedUpdateWhenNotDragged(Rigidbody2D rigidbody, Vector3 currentPos, Vector3 targetPos)
		{
			rigidbody.velocity = Vector3.zero;
			// Velocity is zeroed first so only this force moves the body; the force grows with the
			// square of the step length, e.g. step (0.2, 0) gives (0.2, 0) × 0.2 × 10 = (0.4, 0).
			rigidbody.AddForce(lastProgress * lastProgress.magnitude * 10f, ForceMode2D.Force);
		}

		protected virtual Vector2 InterpolateWithPhysicsWhenDragged(Vector2 currentPos, Vector2 vectorToTarget)
		{
			Vector2 vector = Vector2.zero;
			Vector2 result = currentPos;
			if (constantSpeed)
			{
				// In constant-speed mode an offset longer than one unit is cut to unit length, so
				// speed stops growing with distance; e.g. offset (3, 4) becomes (0.6, 0.8).
				Vector2 vector2 = vectorToTarget.normalized;
				if (vectorToTarget.magnitude > vector2.magnitude)
				{
					vectorToTarget = vector2;
				}
			}
			// Example: fixedDeltaTime 0.02, dragSpeed 10 and offset (0.6, 0.8) give a step of
			// (0.12, 0.16).
			vector = Time.fixedDeltaTime * dragSpeed * vectorToTarget;
			vector = ClampNextStepVector(vector, vectorToTarget);
			lastProgress = vector;
			result += vector;
			return result;
		}

		protected virtual void InterpolateWithPhysicsWhenNotDragged()
		{
		}

		protected virtual Vector2 InterpolateWithNoPhysicsWhenDragged(Vector2 currentPos, Vector2 vectorToTarget)
		{
			Vector2 vector = Vector2.zero;
			Vector2 result = currentPos;
			if (constantSpeed)
			{
				Vector2 vector2 = vectorToTarget.normalized;
				if (vectorToTarget.magnitude > vector2.magnitude)
				{
					vectorToTarget = vector2;
				}
			}
			vector = Time.deltaTime * dragSpeed * vectorToTarget;
			vector = ClampNextStepVector(vector, vectorToTarget);
			lastProgress = vector;
			result += vector;
			return result;
		}

		private Vector2 ClampNextStepVector(Vector2 nextStepVector, Vector2 vectorToTarget)
		{
			// Prevents overshoot: if the target is only 0.05 away and the step is 0.2 long, the
			// full offset is returned and the object lands exactly on the target.
			if (nextStepVector.magnitude > vectorToTarget.magnitude)
			{
				return vectorToTarget;
			}
			return nextStepVector;
		}

		protected virtual Vector2 InterpolateWithNoPhysicsWhenNotDragged(Vector2 currentPos)
		{
			Vector2 result = currentPos + lastProgress;
			// Decay per frame: with reduceSpeedAfterReleaseFactor 0.1 the factor is 0.5 + 0.5 ×
			// 0.9 = 0.95; a factor of 0 keeps full speed and 1 halves it each frame.
			lastProgress *= 0.5f + 0.5f * (1f - reduceSpeedAfterReleaseFactor);
			return result;
		}

		public void OnEndDrag(DPTouch touchScreenPos)
		{
			// Limits the release drift to the average recent step, then to maxSpeedOnRelease.
			float num = 0f;
			if (draggingProgressAverages.Count > 0)
			{
				foreach (float draggingProgressAverage in draggingProgressAverages)
				{
					float num2 = draggingProgressAverage;
					num += num2;
				}
				num /= (float)draggingProgressAverages.Count;
				// Example: recent step lengths 0.1 and 0.3 average 0.2, so a last step of length
				// 0.5 is cut to 0.2; the next line then applies maxSpeedOnRelease, and clearing
				// the queue starts the next drag's average fresh.
				lastProgress = Vector3.ClampMagnitude(lastProgress, num);
			}
			lastProgress = Vector3.ClampMagnitude(lastProgress, maxSpeedOnRelease);
			draggingProgressAverages.Clear();
		}

		public void OnClamping()
		{
			// Clamping stops the drift only when this option is on; otherwise the object keeps its
			// momentum against the screen edge.
			if (stopMovementWhenClamping)
			{
				lastProgress = Vector2.zero;
				draggingProgressAverages.Clear();
			}
		}
	}
}

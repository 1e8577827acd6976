/*
 * Adds a one-shot jump to the basic lerper. After OnPointedObjectChanged, with interpolation
 * between objects off, the next drag step skips easing. Without physics it returns the target
 * itself; with physics it uses the current position as the target, so the returned change cancels
 * the current velocity.
 */
using UnityEngine;

namespace ZenvoRix
{
	[System.Serializable]
	public class DPMultiSurfacesDragObjectLerper : DPBasicDragObjectLerper
	{
		bool moveInstantlyToTargetPos;

		public bool interpolateBetweenObjects = true;

		public override void Init()
		{
			base.Init();
		}

		public override void Destroy()
		{
			base.Destroy();
		}

		public override Vector3? MoveOnUpdateWithoutPhysicsWhenDragged(Vector3 currentPos, Vector3? targetPos, bool isOnSurface)
		{
			// A missing target yields null, so the caller leaves the position unchanged. The
			// instant jump bypasses the base step, leaving lastProgress and the samples untouched.
			if(targetPos != null)
			{
				if(moveInstantlyToTargetPos)
				{
					moveInstantlyToTargetPos = false;
					return targetPos.Value;
				}
				else
				{
					return base.MoveOnUpdateWithoutPhysicsWhenDragged(currentPos, targetPos, isOnSurface);
				}
			}
			else
			{
				return null;
			}
		}

		public override Vector3? MoveOnFixedUpdateWithPhysicsWhenDragged(Vector3 currentPos, Vector3? targetPos, bool isOnSurface, Vector3 currentVelocity)
		{
			if(targetPos != null)
			{
				if(moveInstantlyToTargetPos)
				{
					moveInstantlyToTargetPos = false;
					targetPos = currentPos;
				}
				return base.MoveOnFixedUpdateWithPhysicsWhenDragged(currentPos, targetPos, isOnSurface, currentVelocity);
			}
			else
			{
				return null;
			}
		}

		public void OnPointedObjectChanged()
		{
			if(!interpolateBetweenObjects)
				moveInstantlyToTargetPos = true;
		}
	}
}

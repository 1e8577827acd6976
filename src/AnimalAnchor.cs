using UnityEngine;
using DG.Tweening;
using System;

/// <summary>
/// Holds at most one small object, and attaches it to or drops it from this point on the animal.
/// </summary>
public class AnimalAnchor : MonoBehaviour, ISOAnchor
{
	[SerializeField]
	private int id;

	[SerializeField]
	private Transform parentOverride;

	public Transform ParentOverride
	{
		get
		{
			// Falls back to the anchor's own transform when no override is set.
			if(parentOverride!=null)
			{
				return parentOverride;
			}
			else
			{
				return transform;
			}
		}
		private set{}
	}

	public int AnchorId
	{
		get
		{
			return id;
		}
	}

	public SmallObject currentSmallObject { get; private set;}

	private Vector3 previousLocalScale;

	private ActionOnAnimalAnchor ActionOnPlacingObject;
	private ActionOnAnimalAnchor ActionOnRemovingObject;

	public System.Action<SmallObject> OnSmallObjectDetached;

	///<summary>
	/// Assigns callbacks for when an small Object is attached or detached from the anchor.
	/// <param name="ActionOnPlacingObject">Optional Callback for when the small obejct is placed.</param>
	/// <param name="ActionOnRemovingObject">Optional Callback for when the small obejct is removed.</param>
	///</summary>
	public void Init(ActionOnAnimalAnchor ActionOnPlacingObject = null,ActionOnAnimalAnchor ActionOnRemovingObject = null)
	{
		this.ActionOnPlacingObject = ActionOnPlacingObject;
		this.ActionOnRemovingObject = ActionOnRemovingObject;
	}

	public delegate void ActionOnAnimalAnchor(SmallObject smallObject = null);
	private Tweener moveTweener;
	private Tweener rotateTweener;

	///<summary>
	/// Remove the small Object from this anchor
	/// <param name="dropPoint">the point to which it will go after being removed</param>
	/// <param name="animalSOHolder">the SO Holder that will unHold the current Small Object</param>
	/// <param name="interpolate">Should it move to the DOMove target</param>
	/// <returns>Returns wether there was a Small Object to drop.</returns>
	///</summary>
	public bool TryDropCurrentSmallObject(Transform dropPoint, AnimalSmallObjectsHolder animalSOHolder, bool interpolate = false)
	{
		// The drop point and interpolate flag are stored first, because DetachFromReceiver is
		// expected to lead back into DetachSmallObject, which uses them.
		if(currentSmallObject != null)
		{
			animalSOHolder.ExternalUnholdSO(currentSmallObject);
			setDroppedPoint = dropPoint;
			setInterpolate = interpolate;
			currentSmallObject.DetachFromReceiver();
			return true;
		}
		else
		{
			return false;
		}
	}

	///<summary>
	/// Attach a small Object to this anchor
	/// <param name="so">The small Object</param>
	/// <param name="parent">the parent it will have when attached</param>
	/// <param name="localPosition">the local position it has when attached, based on the parent</param>
	/// <param name="localRotation">the local rotation it has when attached, based on the parent</param>
	/// <param name="interpolate">Should it move to the DOMove target</param>
	/// <param name="overrideEnabled">is there a parent override</param>

	///</summary>
	public void AttachSmallObject(SmallObject so, Transform parent,Vector3 targetLocalPosition,Quaternion targetLocalRotation, bool interpolate = false, bool overrideEnabled=false)
	{
		if(moveTweener!=null)
		{
			// A running move from an earlier attach or drop must stop, or it would keep moving the
			// new object.
			TweenExtensions.Kill(moveTweener);
		}
		currentSmallObject = so;
		// With overrideEnabled, the object moves under parentOverride first and is put under the
		// real parent when the tween ends.
		currentSmallObject.transform.parent = !overrideEnabled ? parent : ParentOverride;
		// The scale is reset to one so the object does not take on the scale of its new parent.
		currentSmallObject.transform.localScale = Vector3.one;

		moveTweener = ApplyTranslation(targetLocalPosition,targetLocalRotation,true,interpolate, overrideEnabled);

		if(moveTweener!=null)
		{
			if(overrideEnabled)
			{
				// The parent is switched when the tween ends; without interpolate, at once.
				moveTweener.OnComplete(() => {SwitchSOParent(parent);});
			}
		}
		else if(overrideEnabled)
		{
			SwitchSOParent(parent);
		}
				
		currentSmallObject.DisablePhysic();
		currentSmallObject.EnableColliders();
		currentSmallObject.SetColliderToTrigger(true);

		currentSmallObject.DoOnStartInteractingWithAnimal();

		if(ActionOnPlacingObject!=null)
		{
			ActionOnPlacingObject(currentSmallObject);
		}

	}

	private void SwitchSOParent(Transform parent)
	{
		// The local pose is carried over to the new parent as it is. The world pose changes unless
		// both parents line up.
		Vector3 parentPosition = currentSmallObject.transform.localPosition;
		Quaternion parentRotation = currentSmallObject.transform.localRotation;
		
		currentSmallObject.transform.parent = parent;
		currentSmallObject.transform.localPosition = parentPosition;
		currentSmallObject.transform.localRotation = parentRotation;
		currentSmallObject.transform.localScale = Vector3.one;
	}

	private Tweener ApplyTranslation(Vector3 targetPosition,Quaternion targetRotation, bool isLocalCoordinates, bool interpolate = false, bool overrideEnabled=false)
	{	
		// Both tweens are killed, so a detach started in the middle of an attach does not fight
		// the old move.
		KillSmallObjectTweeners();
		if(isLocalCoordinates)
		{
			if(!interpolate)
			{
				currentSmallObject.transform.localPosition = targetPosition;
				currentSmallObject.transform.localRotation = targetRotation;
			}
			else
			{
				// The rotation tween runs for the same one second as the move, but only the move
				// tween is returned. Completion callbacks hang on the move alone.
				rotateTweener = currentSmallObject.transform.DOLocalRotate(targetRotation.eulerAngles,1f, RotateMode.Fast);

				return currentSmallObject.transform.DOLocalMove(targetPosition,1f);	
			}		
		}
		else
		{
			if(!interpolate)
			{
				currentSmallObject.transform.position = targetPosition;
				currentSmallObject.transform.rotation = targetRotation;
			}
			else
			{
				rotateTweener = currentSmallObject.transform.DORotate(targetRotation.eulerAngles, 1f, RotateMode.Fast);

				return currentSmallObject.transform.DOMove(targetPosition,1f);	
			}
		}
		return null;
	}

	private void ApplyTranslationOnDetach(Transform dropPoint, bool interpolate)
	{
		KillSmallObjectTweeners();
		if(dropPoint != null)
		{
			moveTweener = ApplyTranslation(dropPoint.position,dropPoint.rotation,false,interpolate);
			
			if(moveTweener!=null)
			{
				// The object is copied to a local first, because currentSmallObject may have
				// changed by the time the tween ends.
				var aux = currentSmallObject;
				moveTweener.OnComplete(()=> {OnSmallObjectDetachedEvent(aux);});
			}
			else
			{
				OnSmallObjectDetachedEvent(currentSmallObject);
			}
		}
		else
		{
			// With no drop point the object is released at once, with no physics reset and no
			// detached event.
			currentSmallObject.transform.rotation = Quaternion.identity;
			currentSmallObject = null;
		}
	}

	Transform setDroppedPoint;
	bool? setInterpolate;

	public void DetachSmallObject(Transform dropPoint = null, bool interpolate = false)
	{
		// Values stored by TryDropCurrentSmallObject override the arguments. They are cleared at
		// the end so they apply to one detach only.
		if(setDroppedPoint != null)
		{
			dropPoint = setDroppedPoint;
		}
		if(setInterpolate != null)
		{
			interpolate = setInterpolate.Value;
		}
		// currentSmallObject must not be null here; an empty anchor would throw.
		currentSmallObject.SetColliderToTrigger(false);
		currentSmallObject.transform.parent = HouseController.Instance.ElementsInHouseParent;
		currentSmallObject.transform.localScale = Vector3.one;

		currentSmallObject.DoOnStopInteractingWithAnimal();

		// Kept here: with no drop point, or without interpolate, currentSmallObject is already
		// null once the translation is applied.
		SmallObject removedObject = currentSmallObject;
		ApplyTranslationOnDetach(dropPoint,interpolate);

		if(ActionOnRemovingObject != null)
		{
			ActionOnRemovingObject(removedObject);
		}

		setDroppedPoint = null;
		setInterpolate = null;
	}


	private void KillSmallObjectTweeners()
	{
		if(moveTweener!=null) TweenExtensions.Kill(moveTweener);
		if(rotateTweener!=null) TweenExtensions.Kill(rotateTweener);
	}

	public float GetDistanceFromRaycastHit(Vector3 hitPoint)
	{
		// The distance is measured in screen pixels, not in world units.
		var _p = Camera.main.WorldToScreenPoint(hitPoint);
		Vector3 _t = Camera.main.WorldToScreenPoint(transform.position);

		float _distance = Vector3.Distance(_p,_t);
		return _distance;
	}
	private void OnSmallObjectDetachedEvent(SmallObject so)
	{
		// The object gets its colliders and physics back only after it reaches the drop point.
		currentSmallObject = null;
		so.EnableColliders();
		so.ActivatePhysic(true, false);

		if(OnSmallObjectDetached!=null)
			OnSmallObjectDetached(so);
	}
}

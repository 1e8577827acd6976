/*
 * Links touching small objects into a single chain in which each link has at most one parent and
 * one child. A link held by an InContactAttacher, or already in a chain, adopts a free object it
 * keeps touching as its child. Losing contact with that child detaches the child and every link
 * below it. Each link also subscribes to its neighbour's OnDestroyEvent, so a destroyed neighbour
 * clears its own reference. Initialize must run before ControlledSmallObject is read.
 */
using System.Collections.Generic;
using UnityEngine;

public class Attachable : MonoBehaviour, IInitializable {
	public SmallObject ControlledSmallObject {get; private set;}

	public System.Action<Attachable> OnDestroyEvent;

	private InContactAttacher currentAttacher;

	private Attachable parentAttachable;
	private Attachable childAttachable;

	public void Initialize()
	{
		this.ControlledSmallObject = this.GetComponent<SmallObject>();
	}

	public void AttachObject(InContactAttacher attacher)
	{
		// Switching attachers detaches from the old one first, so two attachers never hold this
		// object at once.
		if(currentAttacher != null)
		{
			DetachObject();
		}

		currentAttacher = attacher;
		currentAttacher.AttachAttachable(this);
	}

	public void DetachObject()
	{
		if(currentAttacher != null)
		{
			currentAttacher.DetachAttachable(this);
			currentAttacher = null;
		}
	}

	private void OnCollisionStay(Collision collision)
	{
		// Only a held or already chained object can grow the chain, and only while it has no child
		// yet.
		if(this.currentAttacher != null || this.parentAttachable != null)
		{
			if(this.childAttachable == null)
			{
				SOCollisionCollider collider = collision.collider.GetComponent<SOCollisionCollider>();
				if(collider != null)
				{
					Attachable childAttachable = collider.smallObject.Attachable;
					// The touched object must be free, with no attacher and no parent, so it can't
					// be pulled out of another chain.
					if(childAttachable.currentAttacher == null &&  childAttachable.parentAttachable == null)
					{
                        childAttachable.parentAttachable = this;

						// Links are kept by two subscriptions: the child listens for the parent's
						// destruction and the parent listens for the child's.
						this.OnDestroyEvent += childAttachable.HandleParentAttachableDestroyed;

						this.childAttachable = childAttachable;

						childAttachable.OnDestroyEvent += HandleChildAttachableDestroyed;
					}
				}
			}
		}
		
	}

	private void OnCollisionExit(Collision collision)
	{
		if(this.childAttachable != null)
		{
			SOCollisionCollider collider = collision.collider.GetComponent<SOCollisionCollider>();
			if(collider != null && collider.smallObject.Attachable == childAttachable)
			{
				// Only contact with the current child breaks the chain, starting at that child.
				collider.smallObject.Attachable.DetachFromChain();
			}
		}
	}

	/// <summary>
	/// Recurses down the chain: for A-B-C, breaking at B unlinks B from A, then C from B, so every
	/// link below ends up free.
	/// </summary>
	private void DetachFromChain()
	{
		DetachFromParent();

		if(childAttachable != null)
		{
			childAttachable.DetachFromChain();
		}

	}

	private void HandleChildAttachableDestroyed(Attachable attachable)
	{
		childAttachable.OnDestroyEvent -= HandleChildAttachableDestroyed;
		childAttachable = null;
	}

	private void HandleParentAttachableDestroyed(Attachable attachable)
	{
		this.parentAttachable.OnDestroyEvent -= HandleParentAttachableDestroyed;
		this.parentAttachable = null;
	}

	public void DetachFromParent()
	{
		if(parentAttachable != null)
		{
			this.parentAttachable.OnDestroyEvent -= HandleParentAttachableDestroyed;
			// Here parentAttachable.childAttachable is this object, so this removes the parent's
			// handler from this object's own event.
			this.parentAttachable.childAttachable.OnDestroyEvent -= parentAttachable.HandleChildAttachableDestroyed;
			this.parentAttachable.childAttachable = null;
			this.parentAttachable = null;
		}
	}

	public void BreakChildrenChain()
	{
		this.DetachFromChain();
	}

	/// <summary>
	/// Walks from this object down through the children, so the list starts with this object and
	/// never contains its parents.
	/// </summary>
	public List<Attachable> GetAttachedAttachables()
	{
		List<Attachable> attachables = new List<Attachable>();

		Attachable nextAttachable = this;

		while(nextAttachable != null)
		{
			attachables.Add(nextAttachable);
			nextAttachable = nextAttachable.childAttachable;
		}

		return attachables;
	}

	private void OnDestroy()
    {
        if(OnDestroyEvent != null)
        {
            OnDestroyEvent(this);
        }
    }
}

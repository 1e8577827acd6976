/*
 * Exposes the base holder's hold and unhold calls to outside callers and, when loading, places a
 * saved object back on the receiver anchor recorded in its save data.
 */
using UnityEngine;

public class AnimalSmallObjectsHolder : SmallObjectHolder 
{

	private AnimalSmallObjectsReceiver animalSOReceiver;

	protected override void InitializeInternal () 
	{
		animalSOReceiver = GetComponent<AnimalSmallObjectsReceiver>();
	}

	public void ExternalHoldSO(SmallObject so, int anchorId)
	{
		HoldSO(so, anchorId);
	}

	public void ExternalUnholdSO(SmallObject so)
	{
		UnholdSO(so);
	}

	protected override void LoadSmallObjectInternal(SmallObject so)
	{
		animalSOReceiver.DirectlyPlaceOnAnchor(so, so.GetComponent<SavableSO>().Data.TransformParentId);
	}

}

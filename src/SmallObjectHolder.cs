/*
 * Base component for objects that hold small objects. On hold it adds an item to a list and writes
 * its numeric id and an anchor id into the item's save data; on release it resets both to -1.
 * LoadSmallObject reparents a saved item under the matching child anchor, then restores its state.
 * Subclasses fill the virtual hooks.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmallObjectHolder : MonoBehaviour, IInitializable
{
	/// <summary>
	/// Ids are grouped in blocks of ten, and HolderId exposes them as plain ints.
	/// </summary>
	public enum HolderIdEnum
	{
		None = -1,
		Wardrobe = 1,
		Animal,
		Plate,
		Spawner1 = 10,
		Spawner2,
		Spawner3,
		Spawner4,
		Spawner5,
		Spawner6,
		Attacher1 = 20,
		Attacher2,
		Attacher3,
		Attacher4,
		Attacher5,
		Attacher6,
		Attacher7,
		Attacher8,
		Attacher9,
		Shelve1 = 30,
		Shelve2,
		Shelve3,
		Shelve4,
		Shelve5,
		Shelve6
	}

	[SerializeField]
	private HolderIdEnum holderId;

	protected List<SmallObject> smallObjects;

	public int HolderId { get { return (int)holderId; } }

	public void Initialize()
	{
		// HoldSO and UnholdSO need this list, so Initialize must run first.
		smallObjects = new List<SmallObject>();
		InitializeInternal();
	}

	protected virtual void InitializeInternal() { }

	public virtual void DoGridObjectOnGrid() { }

	protected virtual void PrepareSmallObjectList() { }

	protected virtual void RegisterSavableSO(SavableSO so, int transformParentId = -1)
	{
		so.Data.HolderId = HolderId;
		so.Data.TransformParentId = transformParentId;
	}

	protected virtual void UnregisterSavableSO(SavableSO so)
	{
		so.Data.HolderId = -1;
		so.Data.TransformParentId = -1;
	}
	
	protected virtual void LoadSmallObjectInternal(SmallObject so) { }

	public List<SmallObject> GetSmallObjects()
	{
		// Subclasses may rebuild the list before it is returned. The caller gets the internal list
		// itself.
		PrepareSmallObjectList();
		return smallObjects;
	}

	public void LoadSmallObject(SavableSO so)
	{
		var anchors = GetComponentsInChildren<ISOAnchor>();
		for (int i = 0; i < anchors.Length; i++)
		{
			// If several anchors match, the last one wins. If none match, the item keeps its
			// current parent.
			if (anchors[i].AnchorId == so.Data.TransformParentId)
				so.transform.parent = anchors[i].transform;
		}

		so.LoadSmallObjectState();
		LoadSmallObjectInternal(so.GetComponent<SmallObject>());
	}

	protected void HoldSO(SmallObject so, int transformParentId = -1)
	{
		smallObjects.Add(so);
		so.Holded = true;
		RegisterSavableSO(so.GetComponent<SavableSO>(), transformParentId);
	}

	protected void UnholdSO(SmallObject so)
	{
		smallObjects.Remove(so);
		so.Holded = false;
		UnregisterSavableSO(so.GetComponent<SavableSO>());
	}
}

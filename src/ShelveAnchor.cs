/*
 * One slot on a shelve. It holds at most one small object, tracks whether it is free, and can
 * spawn and periodically respawn a preset object. Placing an object parents it under the anchor,
 * disables its physics and collision collider, and retains each depending anchor so that anchor
 * reads as occupied. Removing reverses this and moves the object under the house's elements
 * parent. Depending anchors keep a retain count, and respawn checks run through Invoke, pausing
 * while an object sits here.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyEditor;

public class ShelveAnchor : MonoBehaviour, ISOAnchor, ISOSpawner
{
    /// <summary>
    /// Respawn is tried only while the house count for the preset object's type is at most this
    /// value: a count of 10 still allows one, 11 does not.
    /// </summary>
    private const int maxSpawnedObjects = 10;
    /// <summary>
    /// Seconds between retries after a failed respawn; the first try comes one second after
    /// checking starts.
    /// </summary>
    private const float timeBeforeTryRespawn = 5f;

    [SerializeField]
    private int id;
    public int AnchorId
    {
        get { return id; }
    }

    [SerializeField]
    private Size size;
    public Size Size
    {
        get { return size; }
        private set { }
    }

    private bool free = true;
    public bool Free
    {
        get { return free; }
        set { free = value; }
    }

    public SmallObject currentSmallObject { get; private set; }

    [SerializeField]
    private SmallObject smallObjectAtStart;
    [Visibility("SmallObjectAtStartNotNull")]
    [SerializeField]
    private bool respawnSmallObject;
    public ShelveAnchor[] dependingAnchors;
    [Comment("If emplacement id is empty, the emplacement id define by the script Shelve will be used")]
    public string[] emplacementIds;

    private int retainingAnchorsNumber;				//Number of anchors retaining it.

    private GridObject parentGridObject;			//The object (cupboard, cabinet or other) in which the shelve belongs, used to find the correct room in the house sometimes.
    private ShelveReceiver shelveReceiver;

    private List<ISOSpawnerListener> listeners = new List<ISOSpawnerListener>();

    public void Init(ShelveReceiver shelve)
    {
        shelveReceiver = shelve;
        // The owning receiver also becomes a spawn listener, so every spawned object is reported
        // to it.
        SetListener(shelveReceiver);

        if (respawnSmallObject)
        {
            StartCheckingRespawnNecessary();
        }

        // Kept so Respawn can tell the house which room the new object belongs to.
        parentGridObject = GetComponentInParent<GridObject>();
    }

    public void SetListener(ISOSpawnerListener listener)
    {
        listeners.Add(listener);
    }

    public void RemoveListener(ISOSpawnerListener listener)
    {
        listeners.Remove(listener);
    }

    public SmallObject SpawnSO(bool animated = false)
    {
		// Stays null, and nothing is spawned, when no preset object is set.
		SmallObject so = null;
		if (smallObjectAtStart != null)
		{
			so = SmallObjectInstantiator.Instantiate(smallObjectAtStart.gameObject);
			// The receiver chooses the closest free anchor of matching size to this position,
			// which is this anchor when it is free and its size fits.
			shelveReceiver.ReceiveSmallObject(so, transform.position);
			for (int i = 0; i < listeners.Count; i++)
			{
				listeners[i].DoOnObjectSpawned(so);
			}

            if (animated)
            {
                // The spawn animation runs only after every listener has been told of the object.
                so.Spawn();           
            }
        }
        return so;
    }

    public void PlaceObject(SmallObject so, string[] emplacementIds = null)
    {
        Free = false;
        RetainDependingAnchors();
        currentSmallObject = so;
        currentSmallObject.DisablePhysic();
        currentSmallObject.DisableCollisionCollider();
        currentSmallObject.ActivateClickTransferer();
        // The anchor's own ids win over the receiver's. If they are null or empty, the receiver's
        // ids are used; if those are null too, the object goes to the anchor origin.
        SetSOPosition(this.emplacementIds != null && this.emplacementIds.Length > 0 ? this.emplacementIds : emplacementIds);

        if (respawnSmallObject)
        {
            // CancelInvoke drops the pending TryRespawn, because the anchor is now occupied.
            CancelInvoke();
        }
    }

    public void RemoveObject()
    {
		Free = true;
		ReleaseDependingAnchors();
		currentSmallObject.DeactivateClickTransferer();
		currentSmallObject.EnableCollisionCollider();
		// Reparented away from the anchor, so the object no longer moves with the shelf.
		currentSmallObject.transform.parent = HouseController.Instance.ElementsInHouseParent;
		currentSmallObject = null;

        if (respawnSmallObject)
        {
            StartCheckingRespawnNecessary();
        }
    }

    public void RetainAnchor()
    {
        retainingAnchorsNumber++;
        // Retaining marks the anchor as not free even though it holds no object of its own.
        Free = false;
    }

    public void ReleaseAnchor()
    {
        // The count never goes below zero, and Free returns only at zero. For example, after being
        // retained twice, one release leaves a count of 1 and the anchor still taken.
        if (retainingAnchorsNumber > 0)
        {
            retainingAnchorsNumber--;

            if (retainingAnchorsNumber == 0)
            {
                Free = true;
            }
        }
    }

    private void RetainDependingAnchors()
    {
        for (int i = 0; i < dependingAnchors.Length; i++)
        {
            dependingAnchors[i].RetainAnchor();
        }
    }

    private void SetSOPosition(string[] emplacementIds = null)
    {
        currentSmallObject.transform.parent = this.transform;
        bool somethingDone = false;

        if (emplacementIds != null)
        {
            // PositionSO reports whether it placed the object by an emplacement id; false falls
            // through to the anchor's origin with no rotation.
            somethingDone = currentSmallObject.PositionSO(emplacementIds);
        }

        if (!somethingDone)
        {
            currentSmallObject.transform.localPosition = Vector3.zero;
            currentSmallObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    private void ReleaseDependingAnchors()
    {
        for (int i = 0; i < dependingAnchors.Length; i++)
        {
            dependingAnchors[i].ReleaseAnchor();
        }
    }

    private bool SmallObjectAtStartNotNull()
    {
        return smallObjectAtStart != null;
    }

    private void StartCheckingRespawnNecessary()
    {
        if (SmallObjectAtStartNotNull())
        {
            Invoke("TryRespawn", 1f);
        }
    }

    private void TryRespawn()
    {
        // Cleared first so that only the single retry scheduled below stays pending.
        CancelInvoke();
        bool SOSpawned = false;
        if (HouseController.Instance.HouseSOCounter.GetNumberForSOType(smallObjectAtStart.SmallObjectType) <= maxSpawnedObjects)
        {
            SOSpawned = Respawn();
        }
        if (!SOSpawned)
        {
            Invoke("TryRespawn", timeBeforeTryRespawn);
        }
    }

    private bool Respawn()
    {
        bool success = false;
        // An occupied or retained anchor does not spawn, and TryRespawn then schedules another
        // try.
        if (free)
        {
            SpawnSO(true);
            HouseController.Instance.AddNewSOToRoom(currentSmallObject, parentGridObject.CurrentRoomPosition, true);
            success = true;
        }
        return success;
    }
}

/*
 * Receiver side of a shelve: it finds its ShelveAnchor children, sets each up with itself as owner
 * and spawn listener, and decides where incoming small objects go. An object is accepted only if
 * its type passes the shelve's filter and a free anchor of exactly its size exists. The anchor
 * closest to the drop position gets it, and the shelve is told the anchor id. SetShelve must be
 * called before any object arrives, since acceptance and notification both read the shelve.
 */
using UnityEngine;

public class ShelveReceiver : SOReceiver, ISOSpawnerListener
{
    private Shelve shelve;
    private ShelveAnchor[] shelveAnchors;
    private string[] emplacementIds;

    public override void Initialize()
    {
        base.Initialize();
        shelveAnchors = GetComponentsInChildren<ShelveAnchor>();
        InitAnchors();
    }

    public void SetEmplacementIds(string[] emplacementIds)
    {
        this.emplacementIds = emplacementIds;
    }

    public void SetShelve(Shelve shelve)
    {
        this.shelve = shelve;
    }

    public void DirectlyPlaceOnAnchor(ShelveAnchor anchor, SmallObject so)
    {
        ReceiveSmallObject(so, anchor.transform.position);
    }

    public void DoOnObjectSpawned(SmallObject so)
    {
        // Objects spawned while the shelve is deactivated get the same disabled, locked colliders
        // that Deactivate gives to held objects.
        if (!shelve.Activated)
        {
            so.DisableColliders();
            so.CollidersLocked = true;
        }
    }

    private void InitAnchors()
    {
        for (int i = 0; i < shelveAnchors.Length; i++)
        {
            shelveAnchors[i].Init(this);
        }
    }

    protected override bool ReceiveSmallObjectInternal(SmallObject smallObject, Vector3 position)
    {
        return AddSmallObject(smallObject, position);
    }

    private bool AddSmallObject(SmallObject so, Vector3 position)
    {
        bool success = false;
        if (SOTypeAccepted(so))
        {
            ShelveAnchor shelveAnchor = GetClosestAvailableAnchor(so.Size, position);

            if (shelveAnchor != null)
            {
                // The anchor is filled before the shelve is notified, so the shelve hears about an
                // object already in place.
                shelveAnchor.PlaceObject(so, emplacementIds);
				shelve.HoldSOExternal(so, shelveAnchor.AnchorId);
                success = true;
            }
        }
        return success;
    }

    private bool SOTypeAccepted(SmallObject so)
    {
        // With no type filter, every type is accepted.
        bool accepted = true;
        if (shelve.IncludeSpecificSO)
        {
            accepted = IsInSOTypeList(so.SmallObjectType, shelve.SmallObjectsAccepted);
        }
        return accepted;
    }

    protected override void DetachSmallObjectInternal(SmallObject smallObject)
    {
        base.DetachSmallObjectInternal(smallObject);
        RemoveSmallObject(smallObject);
    }

    public void RemoveSmallObject(SmallObject smallObject)
    {
        for (int i = 0; i < shelveAnchors.Length; i++)
        {
            // Only the first anchor holding this object is cleared; an object found on no anchor
            // is ignored.
            if (shelveAnchors[i].currentSmallObject == smallObject)
            {
                shelveAnchors[i].RemoveObject();
				shelve.UnholdSOExternal(smallObject, shelveAnchors[i].AnchorId);
                break;
            }
        }
    }

    private ShelveAnchor GetClosestAvailableAnchor(Size size, Vector3 position)
    {
        ShelveAnchor shelveAnchor = null;
        // Starting at float.MaxValue lets the first matching anchor always win. Because the
        // comparison is strict, two anchors at equal distance keep the earlier one in the array.
        float minDistance = float.MaxValue;
        float tempDistance = 0;

        for (int i = 0; i < shelveAnchors.Length; i++)
        {
            if (shelveAnchors[i].Size == size && shelveAnchors[i].Free)
            {
                // Squared distance skips the square root and keeps the same ordering.
                tempDistance = Vector3.SqrMagnitude(position - shelveAnchors[i].transform.position);
                if (tempDistance < minDistance)
                {
                    minDistance = tempDistance;
                    shelveAnchor = shelveAnchors[i];
                }
            }
        }
        return shelveAnchor;
    }

    private bool IsInSOTypeList(SmallObjectType type, SmallObjectType[] types)
    {
        bool isInList = false;
        for (int i = 0; i < types.Length; i++)
        {
            if (types[i] == type)
            {
                isInList = true;
                break;
            }
        }
        return isInList;
    }
}

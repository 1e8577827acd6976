/*
 * A small-object holder that sets up its ShelveReceiver on initialization, hands it the
 * emplacement ids, and can tie its active state to a parent ToggableFurniture being opened or
 * closed. Deactivating turns the receiver off and disables and locks every held object's
 * colliders, and activating reverses this. The receiver reports placements and removals through
 * HoldSOExternal and UnholdSOExternal. These update the base holder first and then tell an
 * optional listener.
 */
using UnityEngine;
using EasyEditor;

public class Shelve : SmallObjectHolder
{
    [SerializeField]
    private bool includeSpecificSO;
    [Visibility("includeSpecificSO", true)]
    [SerializeField]
    private SmallObjectType[] smallObjectsAccepted;
    [SerializeField]
    private bool inactivateWhenFurnitureClosed;
    [Comment("If emplacementId is empty, the default emplacement id \"Shelve\" will be used.")]
    public string[] emplacementIds;

    public const string defaultEmplacementId = "Shelve";

    public bool IncludeSpecificSO
    {
        get { return includeSpecificSO; }
    }

    public SmallObjectType[] SmallObjectsAccepted
    {
        get { return smallObjectsAccepted; }
    }

    public bool Activated
    {
        get
        {
            return activated;
        }
        private set
        {
            activated = value;
        }
    }

    private ShelveReceiver shelveReceiver;
    private IShelveListener listener;
    private ToggableFurniture furniture;
    /// <summary>
    /// Starts true, so a shelve that is not tied to furniture stays active for its whole life.
    /// </summary>
    private bool activated = true;

    protected override void InitializeInternal()
    {
        shelveReceiver = GetComponent<ShelveReceiver>();
        shelveReceiver.Initialize();
        // A null or empty array falls back to a one-element array holding "Shelve", so the
        // receiver always gets at least one id.
        shelveReceiver.SetEmplacementIds(emplacementIds != null && emplacementIds.Length > 0 ? emplacementIds : new string[1] {defaultEmplacementId});
        shelveReceiver.SetShelve(this);
        // Must follow the receiver setup, since Activate and Deactivate call into the receiver.
        SetInitialState();
    }

    private void SetInitialState()
    {
        if (inactivateWhenFurnitureClosed)
        {
            // Only reached when inactivateWhenFurnitureClosed is set, and then a ToggableFurniture
            // must exist on this object or a parent.
            furniture = GetComponentInParent<ToggableFurniture>();
            furniture.OnTrigger += HandleOnFurnitureTrigger;
            if (furniture.Opened)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }
    }

    public void SetListener(IShelveListener listener)
    {
        this.listener = listener;
    }

    private void HandleOnFurnitureTrigger(bool opened)
    {
        if (opened)
        {
            Activate();
        }
        else
        {
            Deactivate();
        }
    }

    public void Activate()
    {
        Activated = true;
        shelveReceiver.ActivateReceiver(true);

        if (smallObjects != null)
        {
            for (int i = 0; i < smallObjects.Count; i++)
            {
                // Unlocks and then enables, the reverse of Deactivate, which disables and then
                // locks.
                smallObjects[i].CollidersLocked = false;
                smallObjects[i].EnableColliders();
            }
        }
    }

    public void Deactivate()
    {
        Activated = false;
        shelveReceiver.DeactivateReceiver(true);

        if (smallObjects != null)
        {
            for (int i = 0; i < smallObjects.Count; i++)
            {
                smallObjects[i].DisableColliders();
                smallObjects[i].CollidersLocked = true;
            }
        }
    }

    public void HoldSOExternal(SmallObject so, int anchorId)
    {
        // The base holder records the object before the listener is told, so the listener already
        // sees it held.
        HoldSO(so, anchorId);
        if (listener != null)
        {
            listener.DoOnShelveReceive(so, anchorId);
        }
    }

    public void UnholdSOExternal(SmallObject so, int anchorId)
    {
        UnholdSO(so);
        if (listener != null)
        {
            listener.DoOnShelveDetach(so, anchorId);
        }
    }

    protected override void LoadSmallObjectInternal(SmallObject so)
    {
        // Passes the position of the ShelveAnchor above the object in the hierarchy as the target,
        // so the closest-anchor search aims at that anchor.
        shelveReceiver.DirectlyPlaceOnAnchor(so.GetComponentInParent<ShelveAnchor>(), so);
    }
}

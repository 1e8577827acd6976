using UnityEngine;

/// <summary>
/// A SOReceiver is an object in which you can put smallobject by dropping a SmallObject on a SOHandler.
/// </summary>
public class SOReceiver : MonoBehaviour, ISOReceiver, IInitializable
{
    /// <summary>
    /// You can only put SO on SOHandler as children of SOReceiver (even indirectly).
    /// </summary>
    private SOHandler[] handlers;

    /// <summary>
    /// Must run before activation or reception, since handlers is filled only here; handlers added
    /// later are not picked up.
    /// </summary>
    public virtual void Initialize()
    {
        handlers = GetComponentsInChildren<SOHandler>();

        foreach (SOHandler handler in handlers)
        {
            handler.Initialize();
            handler.RegisterObjectReceiver(this);
        }
    }

    /// <summary>
    /// With force set, locked handlers are unlocked before activating; otherwise Locked is left as
    /// it is.
    /// </summary>
    public void ActivateReceiver(bool force = false)
    {
        for (int i = 0; i < handlers.Length; i++)
        {
            if (force)
                handlers[i].Locked = false;

            handlers[i].Activate();
        }
    }

    public void DeactivateReceiver(bool locked = false)
    {
        // Locking happens after deactivation, and only when asked; an existing lock is never
        // cleared here.
        for (int i = 0; i < handlers.Length; i++)
        {
            handlers[i].Deactivate();
            if (locked) handlers[i].Locked = true;
        }
    }

    /// <summary>
    /// The object is informed only when the subclass actually accepts it; the base class accepts
    /// nothing.
    /// </summary>
    public bool ReceiveSmallObject(SmallObject smallObject, Vector3 position)
    {
        bool isReceived = ReceiveSmallObjectInternal(smallObject, position);
        if (isReceived)
            smallObject.InformWasReceivedBy(this);
        return isReceived;
    }

    protected virtual bool ReceiveSmallObjectInternal(SmallObject smallObject, Vector3 position)
    {
        return false;
    }

    public void DetachSmallObject(SmallObject smallObject)
    {
        // The object is told first, before the subclass releases it.
        smallObject.InformWasDetachedFrom(this);
        DetachSmallObjectInternal(smallObject);
    }

    protected virtual void DetachSmallObjectInternal(SmallObject smallObject)
    {
        
    }
}

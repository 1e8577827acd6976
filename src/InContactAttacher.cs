using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A surface of a grid object (a table top, a counter) that takes along the small objects lying on
/// it while the object is dragged: AttachObjectsInContact parents them (and what is stacked on
/// them) to the surface, DetachObjects lets them go again where they now are.
/// </summary>
public class InContactAttacher : MonoBehaviour
{
    /// <summary>
    /// How far above the surface a small object still counts as lying on it.
    /// </summary>
    private const float ContactHeight = 0.5f;
    private const float ContactMargin = 0.05f;

    private readonly List<Attachable> _attached = new List<Attachable>();
    private readonly List<SmallObject> _touching = new List<SmallObject>();

    /// <summary>
    /// Attaches every free small object touching the surface or lying on top of it.
    /// </summary>
    public void AttachObjectsInContact()
    {
        foreach (SmallObject smallObject in GetSmallObjectsInContact())
        {
            if (smallObject != null && !smallObject.Holded && !smallObject.BeingDragged && smallObject.Attachable != null)
            {
                smallObject.Attachable.AttachObject(this);
            }
        }
    }

    public void AttachAttachable(Attachable attachable)
    {
        foreach (Attachable chained in attachable.GetAttachedAttachables())
        {
            if (_attached.Contains(chained) || chained.ControlledSmallObject == null)
            {
                continue;
            }

            _attached.Add(chained);
            chained.ControlledSmallObject.DisablePhysic();
            chained.transform.parent = transform;
        }
    }

    public void DetachAttachable(Attachable attachable)
    {
        foreach (Attachable chained in attachable.GetAttachedAttachables())
        {
            if (!_attached.Remove(chained) || chained == null)
            {
                continue;
            }

            if (HouseController.Instance != null)
            {
                chained.transform.parent = HouseController.Instance.ElementsInHouseParent;
            }
            if (chained.ControlledSmallObject != null)
            {
                chained.ControlledSmallObject.ActivatePhysic(false, false);
            }
        }
    }

    public void DetachObjects()
    {
        List<Attachable> attached = new List<Attachable>(_attached);
        foreach (Attachable attachable in attached)
        {
            if (attachable != null)
            {
                attachable.DetachObject();
                // An object attached through its chain has no attacher of its own.
                DetachAttachable(attachable);
            }
        }
        _attached.Clear();
    }

    private List<SmallObject> GetSmallObjectsInContact()
    {
        List<SmallObject> inContact = new List<SmallObject>(_touching);

        Collider surface = GetComponent<Collider>();
        if (surface == null || HouseController.Instance == null || HouseController.Instance.CurrentRoom == null)
        {
            return inContact;
        }

        Bounds bounds = surface.bounds;
        Vector3 min = bounds.min - new Vector3(ContactMargin, ContactMargin, ContactMargin);
        Vector3 max = bounds.max + new Vector3(ContactMargin, ContactHeight, ContactMargin);

        foreach (SmallObject smallObject in HouseController.Instance.CurrentRoom.SmallObjects)
        {
            Vector3 position = smallObject.transform.position;
            bool onSurface = position.x >= min.x && position.x <= max.x
                             && position.y >= min.y && position.y <= max.y
                             && position.z >= min.z && position.z <= max.z;
            if (onSurface && !inContact.Contains(smallObject))
            {
                inContact.Add(smallObject);
            }
        }

        return inContact;
    }

    private void OnCollisionEnter(Collision collision)
    {
        SOCollisionCollider soCollider = collision.collider.GetComponent<SOCollisionCollider>();
        if (soCollider != null && soCollider.smallObject != null && !_touching.Contains(soCollider.smallObject))
        {
            _touching.Add(soCollider.smallObject);
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        SOCollisionCollider soCollider = collision.collider.GetComponent<SOCollisionCollider>();
        if (soCollider != null)
        {
            _touching.Remove(soCollider.smallObject);
        }
    }
}

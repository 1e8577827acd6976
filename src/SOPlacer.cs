/*
 * Drops a held small object where its SORaycaster's ray lands. If the hit collider has an
 * SOHandler that accepts the object, the handler takes it. Otherwise the object is moved to the
 * hit point, its physics is reset and switched on, and it is parented under the house's elements.
 * The position is offset by the collider bounds, and on steep surfaces it is also slid sideways
 * away from nearby obstacles.
 */
using UnityEngine;

public class SOPlacer 
{

    private SmallObject smallObject;
    private SORaycaster raycaster;
    /// <summary>
    /// Holds the collider's enabled state between EnsureColliderBoundsDifferentFromZero and
    /// SetBackColliderEnable, so those two must run as a pair, in that order.
    /// </summary>
    private bool colliderWasEnable;

    public ISOReceiver receiver { get; set; }

    public SOPlacer(SmallObject so, SORaycaster raycaster)
    {
        this.smallObject = so;
        this.raycaster = raycaster;
        this.raycaster.Initialize();
    }

    public void PlaceUnderElementsInHouse()
    {
        smallObject.transform.parent = HouseController.Instance.ElementsInHouseParent;
    }

    public void DetachFromReceiver()
    {
        if (receiver != null)
        {
            receiver.DetachSmallObject(smallObject);
            receiver = null;
        }
        else
        {
            smallObject.transform.parent = HouseController.Instance.ElementsInHouseParent;
        }
    }

    public void PlaceSO(out bool received)
    {
        // When the ray hits nothing, the object stays where it is and received stays false.
        received = false;

        RaycastHit info;
        SORaycaster.CollisionType collisionType = raycaster.GetCollisionType(out info);

        if (collisionType == SORaycaster.CollisionType.SOReceiver)
        {
            received = ReceiveSO(info);

            // If the receiver refuses the object, it is still dropped at the hit point like on any
            // other surface.
            if (!received)
            {
                PlaceObjectInScene(info);
            }
        }
        else if (collisionType == SORaycaster.CollisionType.Positionning)
        {
            PlaceObjectInScene(info);
        }
    }

    private bool ReceiveSO(RaycastHit info)
    {
        return info.collider.GetComponent<SOHandler>().HandleSmallObject(smallObject, info.point);        
    }

    private void PlaceObjectInScene(RaycastHit info)
    {
        Vector3 newPosition = GetNewPosition(info);

        smallObject.transform.position = newPosition;
        smallObject.ResetPhysic();
        smallObject.ActivatePhysic();
        PlaceUnderElementsInHouse();
    }

    private Vector3 GetNewPosition(RaycastHit info)
    {
        EnsureColliderBoundsDifferentFromZero();

        Vector3 newPosition = Vector3.zero;
        // World-space offset of the bounds centre from the pivot, used so the bounds rather than
        // the pivot touch the surface.
        Vector3 center = smallObject.CollisionCollider.Bounds.center - smallObject.transform.position;

        // Example: a floor hit at y = 0, with extents.y = 0.5 and the bounds centre 0.2 above the
        // pivot, puts the pivot at 0.3, so the bounds bottom sits at 0.3 + 0.2 - 0.5 = 0.
        if (IsHorizontalSurface(info.normal))
            newPosition = info.point + info.normal * (smallObject.CollisionCollider.Bounds.extents.y - center.y);
        else
        {
            newPosition = info.point + info.normal * (smallObject.CollisionCollider.Bounds.extents.z + center.z);
            newPosition = LookForSpaceOnVerticalSurface(newPosition, info.normal);
        }
        SetBackColliderEnable();

        return newPosition;
    }

    private void EnsureColliderBoundsDifferentFromZero()
    {
        colliderWasEnable = smallObject.CollisionCollider.MyCollider.enabled;
        smallObject.CollisionCollider.MyCollider.enabled = true;
    }

    private void SetBackColliderEnable()
    {
        smallObject.CollisionCollider.MyCollider.enabled = colliderWasEnable;
    }

    private bool IsHorizontalSurface(Vector3 normal)
    {
        return Vector3.Dot(normal, Vector3.up) > .5f;
    }

    private Vector3 LookForSpaceOnVerticalSurface(Vector3 position, Vector3 normal)
    {
        bool xAxis = true;
        // A normal mostly along ±x means a wall facing x, so the object slides along z; otherwise
        // it slides along x.
        if (Vector3.Dot(normal, Vector3.right) > .5f || Vector3.Dot(normal, Vector3.right) < -.5f)
            xAxis = false;

        Vector3 direction = xAxis ? Vector3.right : Vector3.forward;
        float distance = xAxis ? smallObject.CollisionCollider.Bounds.extents.x : smallObject.CollisionCollider.Bounds.extents.z;
        Ray ray = new Ray(position, direction);

        int layer = (1 << LayerMask.NameToLayer("Room")) | (1 << LayerMask.NameToLayer("Collision") | (1 << LayerMask.NameToLayer("Interactable")));

        RaycastHit info = new RaycastHit();
        if (Physics.Raycast(ray, out info, distance, layer))
        {
            // The ray is only half the object's width long, and a hit at distance d moves the
            // object d the other way: with extents.x = 0.4 and a hit 0.1 to the right, it moves
            // 0.1 left. The opposite side is checked only when this side is clear.
            position -= info.distance * direction;
        }
        else
        {
            ray.direction = -direction;
            if (Physics.Raycast(ray, out info, distance, layer))
            {
                position += info.distance * direction;
            }
        }

        return position;
    }
}

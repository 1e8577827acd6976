using UnityEngine;

/// <summary>
/// Analyse where the different ray cast hit when Smallobject is held.
/// </summary>
public class SORaycaster : MonoBehaviour, IInitializable {

    public enum CollisionType
    {
        None,
        SOReceiver,
        Positionning
    };

    /// <summary>
    /// Maximum reach of the drop ray in world units.
    /// </summary>
    private const float rayDistance = 50;

    /// <summary>
    /// Ray hit with all these layers will not be analysed as a SO positionning.
    /// </summary>
    private int obstacleLayerMask;

    public void Initialize()
    {
        // Only these layers can be hit, so the held object and other layers are ignored by the
        // drop ray.
        obstacleLayerMask = (1 << LayerMask.NameToLayer("Room")) | (1 << LayerMask.NameToLayer("Collision")) | (1 << LayerMask.NameToLayer("Interactable")) | (1 << LayerMask.NameToLayer("AnimalBody")) | (1 << LayerMask.NameToLayer("SmallObjectHandler"));
    }

    /// <summary>
    /// A hit on a collider carrying an SOHandler counts as a receiver, any other hit as a placement
    /// surface, and no hit within range as None.
    /// </summary>
    public CollisionType GetCollisionType(out RaycastHit info)
    {
        CollisionType collisionType = CollisionType.None;

        if (RaycastWorld(out info))
        {
            if (info.collider.GetComponent<SOHandler>())
            {
                collisionType = CollisionType.SOReceiver;
            }
            else
            {
                collisionType = CollisionType.Positionning;
            }
        }

        return collisionType;
    }

    private bool RaycastWorld(out RaycastHit info)
    {
        // The ray starts at the held object but points along the camera ray through its screen
        // position, so the drop follows the player's view.
        Vector2 cameraPoint = Camera.main.WorldToScreenPoint(transform.position);
        Ray camRay = Camera.main.ScreenPointToRay(cameraPoint);

        Ray ray = new Ray(transform.position, camRay.direction);
        return Physics.Raycast(ray, out info, rayDistance, obstacleLayerMask);
    }
}

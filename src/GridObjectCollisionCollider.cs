/*
 * Switches one collider between solid on its original layer and trigger on the PureInteractable
 * layer, so small objects stop colliding with it during drags. Initialize must run first to record
 * the original layer and components.
 */
using UnityEngine;

public class GridObjectCollisionCollider : MonoBehaviour, IInitializable
{
    // Variables
    private LayerController _layerController;
    private int originalLayer;
    private Collider myCollider;

    public void Initialize()
    {
        _layerController = GetComponent<LayerController>();
        originalLayer = gameObject.layer;
        myCollider = GetComponent<Collider>();
    }

    public void ActivateCollisionWithSmallObject()
    {
        myCollider.isTrigger = false;
        _layerController.SetLayer(originalLayer);
    }

    public void DeactivateCollisionWithSmallObject()
    {
        myCollider.isTrigger = true;
        _layerController.SetLayer(LayerMask.NameToLayer("PureInteractable"));
    }
}

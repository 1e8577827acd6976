/*
 * Puts its object on the Cleanable layer and passes cleaning to the ICleanable found on itself or
 * a parent; its collider can be switched on and off.
 */
using UnityEngine;

public class CleanableCollider : MonoBehaviour, IInitializable, IActivable
{
    private ICleanable cleanableParent;
    private Collider myCollider;

    public void Initialize()
    {
        this.gameObject.layer = LayerMask.NameToLayer("Cleanable");
        this.cleanableParent = GetComponentInParent<ICleanable>();
        this.myCollider = GetComponent<Collider>();
    }

    public void DeactivateActivable()
    {
        this.myCollider.enabled = false;
    }

    public void ActivateActivable()
    {
        this.myCollider.enabled = true;
    }

    /// <summary>
    /// Always calls Clean(false) and returns the parent's result.
    /// </summary>
    public bool CleanParent()
    {
        return this.cleanableParent.Clean(false);
    }
}

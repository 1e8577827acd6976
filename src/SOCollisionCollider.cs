/*
 * Puts its object on the Collision layer and caches its collider and the SmallObject on itself or
 * a parent. Init must run before Bounds or smallObject are read.
 */
using UnityEngine;

public class SOCollisionCollider : MonoBehaviour {
    public Collider MyCollider { get; private set; }
    public Bounds Bounds { get { return MyCollider.bounds;} }
    public SmallObject smallObject { get; private set; }
    
    public void Init()
    { 
		this.MyCollider = this.GetComponent<Collider>();

        this.gameObject.layer = LayerMask.NameToLayer("Collision");

        smallObject = GetComponentInParent<SmallObject>();
    }
}

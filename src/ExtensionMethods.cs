/*
 * Transform and GameObject helpers for reparenting with an optional snap to the parent's pose, and
 * for setting layers.
 */
using UnityEngine;

public static class ExtensionMethods
{
    public static void SetParentCustom(this Transform child, Transform parent, bool zeroPositionRotation = false)
    {
        child.parent = parent;
        if(zeroPositionRotation)
        {
            // Setting parent keeps the child's world pose, so these copies are what line it up
            // with the parent.
            child.transform.position = parent.transform.position;
            child.transform.rotation = parent.transform.rotation;
        }
    }

    public static void ChangeLayer(this GameObject go, LayerMask layer, bool recursively = false)
    {
        go.layer = layer;
        if (recursively)
        {
            // The array includes go itself and leaves out inactive children, which keep their old
            // layer.
            Transform[] transforms = go.GetComponentsInChildren<Transform>();
            foreach (Transform trans in transforms)
            {
                trans.gameObject.layer = layer;
            }
        }
    }
}

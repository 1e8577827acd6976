/*
 * A curtained window whose window-touch handling only defers to its base.
 */
using ZenvoRix;
using UnityEngine;

public class KitchenWindow : WindowWithCurtainsBase
{
    protected override void OnTouchWindowHandler(DPRaycastHit raycastHit)
    {
        base.OnTouchWindowHandler(raycastHit);
    }
}

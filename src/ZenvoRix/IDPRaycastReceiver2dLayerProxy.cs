namespace ZenvoRix
{
    /// <summary>
    /// Gives the sorting layer and order of a 2D receiver, so that a layered 2D raycast camera
    /// delivers a touch to the receiver drawn on top.
    /// </summary>
    public interface IDPRaycastReceiver2dLayerProxy
    {
        int GetSortingLayerValue();
        int GetOrderInLayer();
    }
}

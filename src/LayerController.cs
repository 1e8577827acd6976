using UnityEngine;

/// <summary>
/// Sets its object's layer, unless locked: while locked the layer stays, and the last layer asked
/// for is applied on Unlock.
/// </summary>
public class LayerController : MonoBehaviour
{
    private bool _locked;
    private bool _hasPendingLayer;
    private int _pendingLayer;

    public void SetLayer(int layer)
    {
        if (_locked)
        {
            _pendingLayer = layer;
            _hasPendingLayer = true;
            return;
        }
        gameObject.layer = layer;
    }

    public void Lock()
    {
        _locked = true;
    }

    public void Unlock()
    {
        _locked = false;
        if (_hasPendingLayer)
        {
            _hasPendingLayer = false;
            gameObject.layer = _pendingLayer;
        }
    }
}

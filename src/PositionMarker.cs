using DG.Tweening;
using UnityEngine;

/// <summary>
/// The marker drawn on the tiles a dragged grid object would take; it is stretched over the
/// object's width in tiles (markerSize, written by GridObjectCreator when the prefab is built).
/// </summary>
public class PositionMarker : MonoBehaviour
{
    private const float AppearDuration = 0.2f;

    [SerializeField]
    private int markerSize = 1;

    private Renderer[] _renderers;
    private Vector3 _markerScale;
    private bool _initialized;

    public void Initialize()
    {
        if (_initialized)
        {
            return;
        }
        _initialized = true;

        _renderers = GetComponentsInChildren<Renderer>();
        Vector3 scale = transform.localScale;
        _markerScale = new Vector3(scale.x * Mathf.Max(1, markerSize), scale.y, scale.z);
        transform.localScale = _markerScale;
    }

    /// <summary>
    /// Shows the marker, growing it from nothing when animated.
    /// </summary>
    public void Show(bool animated)
    {
        Initialize();
        transform.DOKill();
        SetRenderersEnabled(true);

        if (animated)
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(_markerScale, AppearDuration).SetEase(Ease.OutQuad);
        }
        else
        {
            transform.localScale = _markerScale;
        }
    }

    public void Hide()
    {
        Initialize();
        transform.DOKill();
        transform.localScale = _markerScale;
        SetRenderersEnabled(false);
    }

    private void SetRenderersEnabled(bool enabled)
    {
        for (int i = 0; i < _renderers.Length; i++)
        {
            if (_renderers[i] != null)
            {
                _renderers[i].enabled = enabled;
            }
        }
    }
}

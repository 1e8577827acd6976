using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The part of a grid object that stays on its tile while the model is dragged: the position
/// marker and the shadow under the object.
/// </summary>
public class CurrentPosition : MonoBehaviour
{
    private PositionMarker _marker;
    private Renderer[] _shadowRenderers;

    /// <summary>
    /// Every renderer here that is not the marker's is the shadow. The marker starts hidden and the
    /// shadow shown.
    /// </summary>
    public void Initialize()
    {
        _marker = GetComponentInChildren<PositionMarker>();

        List<Renderer> shadowRenderers = new List<Renderer>();
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            if (_marker == null || !IsUnder(renderers[i].transform, _marker.transform))
            {
                shadowRenderers.Add(renderers[i]);
            }
        }
        _shadowRenderers = shadowRenderers.ToArray();

        if (_marker != null)
        {
            _marker.Initialize();
        }
        HideMarker();
        ShowShadow();
    }

    private static bool IsUnder(Transform child, Transform parent)
    {
        for (Transform current = child; current != null; current = current.parent)
        {
            if (current == parent)
            {
                return true;
            }
        }
        return false;
    }

    public void ShowMarker(bool animated = false)
    {
        if (_marker != null)
        {
            _marker.Show(animated);
        }
    }

    public void HideMarker()
    {
        if (_marker != null)
        {
            _marker.Hide();
        }
    }

    public void ShowShadow()
    {
        SetShadowEnabled(true);
    }

    public void HideShadow()
    {
        SetShadowEnabled(false);
    }

    private void SetShadowEnabled(bool enabled)
    {
        if (_shadowRenderers == null)
        {
            return;
        }

        for (int i = 0; i < _shadowRenderers.Length; i++)
        {
            if (_shadowRenderers[i] != null)
            {
                _shadowRenderers[i].enabled = enabled;
            }
        }
    }
}

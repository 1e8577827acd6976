using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tints the particles an object plays with the light of the room it stands in, so effects get
/// darker when the room is dark. The object reports each effect it starts at a point
/// (OnPlayParticlesAtPosition) and when its effects stop; every particle renderer under those
/// points gets the current light colour in "_TintColor", now and whenever the light changes.
/// </summary>
public class ParticlesColorHandler : MonoBehaviour
{
    private const string TintColorProperty = "_TintColor";

    private readonly List<Transform> _particlesPositions = new List<Transform>();
    private Color _lightValue = Color.white;

    public void UpdateLightValue(Color color)
    {
        _lightValue = color;
        for (int i = _particlesPositions.Count - 1; i >= 0; i--)
        {
            if (_particlesPositions[i] == null)
            {
                _particlesPositions.RemoveAt(i);
            }
            else
            {
                ApplyLightValue(_particlesPositions[i]);
            }
        }
    }

    public void OnPlayParticlesAtPosition(Transform position)
    {
        if (position == null)
        {
            return;
        }

        if (!_particlesPositions.Contains(position))
        {
            _particlesPositions.Add(position);
        }
        ApplyLightValue(position);
    }

    public void OnStopParticles()
    {
        _particlesPositions.Clear();
    }

    private void ApplyLightValue(Transform position)
    {
        ParticleSystemRenderer[] renderers = position.GetComponentsInChildren<ParticleSystemRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            ARTools.ColorTools.TrySetColorButAlpha(renderers[i].material, TintColorProperty, _lightValue);
        }
    }
}

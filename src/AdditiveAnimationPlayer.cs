using System;
using UnityEngine;

/// <summary>
/// Fades one additive animator layer to a target weight. The layer starts from the opposite end
/// (0 when fading in to 1, 1 when fading out to 0) and moves at weightPerSecond each Update;
/// OnAdditiveAnimationFinished is raised once, with the layer id, when the target is reached.
/// UpdateTargetWeight turns a running fade around without restarting it.
/// </summary>
public class AdditiveAnimationPlayer
{
    public event Action<int> OnAdditiveAnimationFinished;

    private readonly Animator _animator;
    private readonly int _layerId;
    private readonly float _weightPerSecond;
    private float _currentWeight;
    private float _targetWeight;
    private bool _finished;

    public AdditiveAnimationPlayer(Animator animator, int layerId, float targetWeight, float weightPerSecond)
    {
        _animator = animator;
        _layerId = layerId;
        _targetWeight = Mathf.Clamp01(targetWeight);
        _weightPerSecond = weightPerSecond > 0f ? weightPerSecond : 1f;
        _currentWeight = 1f - _targetWeight;
        ApplyWeight();
    }

    public void UpdateTargetWeight(float targetWeight)
    {
        _targetWeight = Mathf.Clamp01(targetWeight);
        _finished = false;
    }

    public void Update()
    {
        if (_finished)
        {
            return;
        }

        float step = _weightPerSecond * Time.deltaTime;
        if (Mathf.Abs(_targetWeight - _currentWeight) <= step)
        {
            _currentWeight = _targetWeight;
        }
        else
        {
            _currentWeight += _targetWeight > _currentWeight ? step : -step;
        }
        ApplyWeight();

        if (Mathf.Approximately(_currentWeight, _targetWeight))
        {
            _finished = true;
            if (OnAdditiveAnimationFinished != null)
            {
                OnAdditiveAnimationFinished(_layerId);
            }
        }
    }

    private void ApplyWeight()
    {
        if (_animator != null)
        {
            _animator.SetLayerWeight(_layerId, _currentWeight);
        }
    }
}

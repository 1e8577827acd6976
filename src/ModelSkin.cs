using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The visible model of a grid or small object. It raises and lowers the model while it is
/// dragged (with an optional float), scales it and shrinks it away, keeping the pose it had at
/// Initialize as its rest pose.
/// </summary>
public class ModelSkin : MonoBehaviour
{
    private const float RaiseDuration = 0.2f;
    private const float FloatPeriod = 0.6f;
    private const float ShrinkDuration = 0.3f;
    private const float AppearDuration = 0.35f;

    private Vector3 _restLocalPosition;
    private Vector3 _restLocalScale = Vector3.one;
    private bool _initialized;

    private Tween _moveTween;
    private Tween _scaleTween;

    public event Action OnShrinked;
    public event Action OnUnraised;

    public void Initialize()
    {
        _restLocalPosition = transform.localPosition;
        _restLocalScale = transform.localScale;
        _initialized = true;
    }

    /// <summary>
    /// Lifts the model height above its rest pose, then bobs it by floatAmplitude up and down until
    /// it is lowered again.
    /// </summary>
    public void RaiseModel(float height, float floatAmplitude)
    {
        EnsureInitialized();
        KillMoveTween();

        float raisedY = _restLocalPosition.y + height;
        if (floatAmplitude > 0f)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOLocalMoveY(raisedY, RaiseDuration).SetEase(Ease.OutQuad));
            sequence.AppendCallback(() => StartFloating(raisedY, floatAmplitude));
            _moveTween = sequence;
        }
        else
        {
            _moveTween = transform.DOLocalMoveY(raisedY, RaiseDuration).SetEase(Ease.OutQuad);
        }
    }

    private void StartFloating(float raisedY, float floatAmplitude)
    {
        _moveTween = transform.DOLocalMoveY(raisedY + floatAmplitude, FloatPeriod * 0.5f)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Brings the model back to its rest height; OnUnraised is raised once it is down.
    /// </summary>
    public void UnraiseModel(bool animated = true)
    {
        EnsureInitialized();
        KillMoveTween();

        if (animated)
        {
            _moveTween = transform.DOLocalMoveY(_restLocalPosition.y, RaiseDuration).SetEase(Ease.OutQuad).OnComplete(SendOnUnraised);
        }
        else
        {
            transform.localPosition = _restLocalPosition;
            SendOnUnraised();
        }
    }

    /// <summary>
    /// Stops raising or floating and puts the model back at rest without telling anyone, for when
    /// another owner (a furniture anchor) takes over the pose.
    /// </summary>
    public void CancelRaise()
    {
        EnsureInitialized();
        KillMoveTween();
        transform.localPosition = _restLocalPosition;
    }

    /// <summary>
    /// Scales the model to a factor of its rest scale at once (1 restores it).
    /// </summary>
    public void Scale(float scale)
    {
        EnsureInitialized();
        KillScaleTween();
        transform.localScale = _restLocalScale * scale;
    }

    /// <summary>
    /// Shrinks the model to nothing; OnShrinked is raised when it has gone.
    /// </summary>
    public void Shrink(bool animated)
    {
        EnsureInitialized();
        KillScaleTween();

        if (animated)
        {
            _scaleTween = transform.DOScale(Vector3.zero, ShrinkDuration).SetEase(Ease.OutQuad).OnComplete(SendOnShrinked);
        }
        else
        {
            transform.localScale = Vector3.zero;
            SendOnShrinked();
        }
    }

    /// <summary>
    /// Grows the model from nothing to its rest scale.
    /// </summary>
    public void Appear()
    {
        EnsureInitialized();
        KillScaleTween();
        transform.localScale = Vector3.zero;
        _scaleTween = transform.DOScale(_restLocalScale, AppearDuration).SetEase(Ease.OutQuad);
    }

    private void EnsureInitialized()
    {
        if (!_initialized)
        {
            Initialize();
        }
    }

    private void KillMoveTween()
    {
        if (_moveTween != null)
        {
            _moveTween.Kill();
            _moveTween = null;
        }
    }

    private void KillScaleTween()
    {
        if (_scaleTween != null)
        {
            _scaleTween.Kill();
            _scaleTween = null;
        }
    }

    private void SendOnUnraised()
    {
        if (OnUnraised != null)
        {
            OnUnraised();
        }
    }

    private void SendOnShrinked()
    {
        if (OnShrinked != null)
        {
            OnShrinked();
        }
    }

    private void OnDestroy()
    {
        KillMoveTween();
        KillScaleTween();
    }
}

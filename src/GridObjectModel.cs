using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The model part of a grid object (under its dragger): raising while dragged, the pop-out and
/// pop-off animations of a new or removed object, the turned pose of an object waiting to be
/// placed, and the room's light tint. GridAnimalModel and GridFurnitureModel set the raise
/// heights.
/// </summary>
public class GridObjectModel : MonoBehaviour
{
    private const float DefaultRaiseHeight = 0.4f;
    private const float FloatingHeight = 0.3f;
    private const float FloatingAmplitude = 0.08f;
    private const float SlightShrinkScale = 0.85f;
    private const float ThrowAwayHeight = 1.5f;
    private const float PopOffDuration = 0.3f;
    /// <summary>
    /// Turn of an object that waits off the grid, so it shows more of its side to the camera.
    /// </summary>
    private static readonly Vector3 AppearRotation = new Vector3(0f, -30f, 0f);

    private ModelSkin _modelSkin;
    private Renderer[] _renderers;
    private Color _lightColor = Color.white;
    private Quaternion _originalLocalRotation;
    private Tween _popOffTween;
    private bool _initialized;

    public event Action OnPopOff;

    public ModelSkin ModelSkin
    {
        get
        {
            if (_modelSkin == null)
            {
                _modelSkin = GetComponentInChildren<ModelSkin>();
            }
            return _modelSkin;
        }
    }

    public Vector3 OriginalLocalPosition { get; private set; }

    public virtual void Initialize()
    {
        if (_initialized)
        {
            return;
        }
        _initialized = true;

        OriginalLocalPosition = transform.localPosition;
        _originalLocalRotation = transform.localRotation;
        _renderers = GetComponentsInChildren<Renderer>();
        ModelSkin.Initialize();
    }

    /// <summary>
    /// Lifts the model while it is dragged; -1 takes the default height.
    /// </summary>
    public virtual void RaiseModel(float height = -1f)
    {
        ModelSkin.RaiseModel(height != -1f ? height : DefaultRaiseHeight, 0f);
    }

    public virtual void UnraiseModel()
    {
        ModelSkin.UnraiseModel();
    }

    /// <summary>
    /// Drops the raise without the lowering animation, for an animal that a furniture takes.
    /// </summary>
    public void CancelRaiseModel()
    {
        ModelSkin.CancelRaise();
    }

    /// <summary>
    /// A new object waiting off the grid floats above its point until it is dragged.
    /// </summary>
    public void MakeModelFloating()
    {
        ModelSkin.RaiseModel(FloatingHeight, FloatingAmplitude);
    }

    public void SlightlyShrink()
    {
        ModelSkin.Scale(SlightShrinkScale);
    }

    public void CancelSlightlyShrink()
    {
        ModelSkin.Scale(1f);
    }

    /// <summary>
    /// The object pops into the room: it grows from nothing in its waiting pose.
    /// </summary>
    public void PopOut()
    {
        KillPopOffTween();
        SetModelAppearRotation();
        ModelSkin.Appear();
    }

    /// <summary>
    /// The object leaves: it shrinks away (thrown up when throwAway), and OnPopOff is raised once
    /// it has gone.
    /// </summary>
    public void PopOff(bool throwAway)
    {
        KillPopOffTween();
        ModelSkin.OnShrinked += HandleOnShrinked;

        if (throwAway)
        {
            _popOffTween = transform.DOLocalMoveY(transform.localPosition.y + ThrowAwayHeight, PopOffDuration).SetEase(Ease.OutQuad);
        }

        ModelSkin.Shrink(true);
    }

    private void HandleOnShrinked()
    {
        ModelSkin.OnShrinked -= HandleOnShrinked;
        if (OnPopOff != null)
        {
            OnPopOff();
        }
    }

    public void SetModelAppearRotation()
    {
        transform.localRotation = _originalLocalRotation * Quaternion.Euler(AppearRotation);
    }

    public void SetModelNormalRotation()
    {
        transform.localRotation = _originalLocalRotation;
    }

    /// <summary>
    /// Tints the model with the room's light colour (alpha kept).
    /// </summary>
    public void SetLightValue(Color color)
    {
        _lightColor = color;
        UpdateLightValue();
    }

    /// <summary>
    /// Applies the last light colour again, after the materials changed (a shader swap).
    /// </summary>
    protected void UpdateLightValue()
    {
        if (_renderers == null)
        {
            _renderers = GetComponentsInChildren<Renderer>();
        }

        for (int i = 0; i < _renderers.Length; i++)
        {
            if (_renderers[i] != null)
            {
                ARTools.ColorTools.TrySetColorButAlpha(_renderers[i].material, "_TintColor", _lightColor);
            }
        }
    }

    private void KillPopOffTween()
    {
        if (_popOffTween != null)
        {
            _popOffTween.Kill();
            _popOffTween = null;
        }
    }

    private void OnDestroy()
    {
        KillPopOffTween();
    }
}

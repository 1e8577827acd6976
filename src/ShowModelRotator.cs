using DG.Tweening;
using UnityEngine;
using ZenvoRix;

/// <summary>
/// Turntable of the paintable mode's show action: the selected model sits under it, pops up when
/// spawned and turns under the player's horizontal swipes.
/// </summary>
public class ShowModelRotator : MonoBehaviour
{
    [SerializeField]
    private float degreesPerPixel = 0.4f;

    [SerializeField]
    private float spawnDuration = 0.5f;

    private DPInput _input;
    private Vector3 _originalScale = Vector3.one;
    private bool _initialized;

    /// <summary>
    /// Faces the turntable forward again and listens to swipes.
    /// </summary>
    public void Init()
    {
        if (!_initialized)
        {
            _originalScale = transform.localScale;
            _initialized = true;
        }

        transform.DOKill();
        transform.localRotation = Quaternion.identity;
        transform.localScale = _originalScale;

        // Subscribed again on every Init, as the input drops its listeners between scenes.
        if (_input != null)
        {
            _input.OnTouching -= OnTouchingHandler;
        }
        _input = DPInput.Instance;
        if (_input != null)
        {
            _input.OnTouching += OnTouchingHandler;
        }
    }

    /// <summary>
    /// The model grows from nothing to its size.
    /// </summary>
    public void SpawnObject()
    {
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(_originalScale, spawnDuration).SetEase(Ease.OutQuad);
    }

    private void OnTouchingHandler(DPTouch touch)
    {
        if (!enabled || !gameObject.activeSelf)
        {
            return;
        }

        transform.Rotate(new Vector3(0f, -touch.deltaPosition.x * degreesPerPixel, 0f), Space.World);
    }

    private void OnDestroy()
    {
        transform.DOKill();
        if (_input != null)
        {
            _input.OnTouching -= OnTouchingHandler;
            _input = null;
        }
    }
}

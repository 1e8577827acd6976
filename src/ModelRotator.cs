using UnityEngine;
using ZenvoRix;

/// <summary>
/// Holds the model of the last scanned card once the card has left the camera, and lets the player
/// spin it around its vertical axis by swiping while rotation is enabled.
/// </summary>
public class ModelRotator : MonoBehaviour
{
    /// <summary>
    /// Degrees turned per screen pixel swiped horizontally.
    /// </summary>
    [SerializeField]
    private float degreesPerPixel = 0.4f;

    private bool _rotationEnabled;
    private DPInput _input;

    /// <summary>
    /// Moves the target's model under the rotator, keeping its pose in the world.
    /// </summary>
    public void AttachTarget(ArTarget target)
    {
        target.Model.parent = transform;
    }

    public void SetRotationEnabled(bool enabled)
    {
        if (enabled == _rotationEnabled)
        {
            return;
        }

        _rotationEnabled = enabled;

        if (enabled)
        {
            _input = DPInput.Instance;
            if (_input != null)
            {
                _input.OnTouching += OnTouchingHandler;
            }
        }
        else if (_input != null)
        {
            _input.OnTouching -= OnTouchingHandler;
            _input = null;
        }
    }

    private void OnTouchingHandler(DPTouch touch)
    {
        if (!_rotationEnabled || !gameObject.activeSelf)
        {
            return;
        }

        transform.Rotate(new Vector3(0f, -touch.deltaPosition.x * degreesPerPixel, 0f), Space.World);
    }

    private void OnDestroy()
    {
        SetRotationEnabled(false);
    }
}

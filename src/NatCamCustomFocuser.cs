using NatCamU.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This script should be attached to a UI element covering the area
/// you want the user to be able to tap touch to focus on,
/// usually a RawImage (or a Button to make things clearer)
/// since you'll be receiving some UI-feedback.
/// NatCam Core requires EventTrigger and Graphic
/// (or a component that implements it like RawImage) on the object
/// this is attached to. You can add this script to either, or both.
/// To initialize the focuser, call SetFocus after starting NatCam.
/// Heads up! AutoFocus is set when calling SetFocus to ensure
/// the camera autonomously fixes its own focus.
/// </summary>

[RequireComponent(typeof(EventTrigger))]
[RequireComponent(typeof(Graphic))]
public sealed class NatCamCustomFocuser : MonoBehaviour, IPointerUpHandler
{
    public void SetFocus() //Call this when you're sure NatCam is already playing
    {
        // The combined mode is tried first, and the camera reports back what it accepted.
        const FocusMode desiredMode = FocusMode.TapToFocus | FocusMode.AutoFocus;
        NatCam.Camera.FocusMode = desiredMode;
        // If the camera rejects the combined mode, it falls back to tap-to-focus alone.
        if (NatCam.Camera.FocusMode != desiredMode)
        {
            NatCam.Camera.FocusMode = FocusMode.TapToFocus;
        }
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData) //EventTrigger's OnPointerUp method
    {
        // Taps before the camera exists are ignored.
        if (NatCam.Camera)
        {
            // The press position, not the release position, is turned into viewport coordinates
            // from 0 to 1 for the focus point.
            NatCam.Camera.SetFocus(Camera.main.ScreenToViewportPoint(eventData.pressPosition)); //Set focus to pointer location
        }
    }
}

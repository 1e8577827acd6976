/*
 * Component whose only job is to hold an inspector-editable AnimationCurve for other code to read.
 */
using UnityEngine;

public class AnimationCurveProvider : MonoBehaviour {
    public AnimationCurve AnimationCurve;
}

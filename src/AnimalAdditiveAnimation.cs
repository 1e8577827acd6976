/// <summary>
/// Additive body animations layered over the current state. Animal maps the left hand to body
/// layer 3 and the right hand to layer 2, both playing the "HoldObject" state.
/// </summary>
public enum AnimalAdditiveAnimation
{
    HoldingObjectLeftHand,
    HoldingObjectRightHand
}

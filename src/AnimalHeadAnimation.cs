/// <summary>
/// Head-only animator states (facial expressions). The member name is the state name played by
/// AnimalAnimationsManager.CrossFadeHeadAnimation.
/// </summary>
public enum AnimalHeadAnimation
{
    Idle,
    HappyFace,
    Blink
}

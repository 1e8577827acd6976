using UnityEngine;

/// <summary>
/// Helpers for legacy Animation components.
/// </summary>
public static class AnimationHelper
{
    /// <summary>
    /// Shows the end pose of the animation's default clip.
    /// </summary>
    public static void SetToEnd(this Animation animation)
    {
        SetToPercentageAndPlay(animation, 1f);
    }

    /// <summary>
    /// Plays the animation's default clip from percentage (0 to 1) of its length.
    /// </summary>
    public static void SetToPercentageAndPlay(this Animation animation, float percentage)
    {
        if (animation == null || animation.clip == null)
        {
            return;
        }
        string clipName = animation.clip.name;
        AnimationState state = animation[clipName];
        animation.Play(clipName);
        if (state != null)
        {
            state.normalizedTime = Mathf.Clamp01(percentage);
        }
    }
}

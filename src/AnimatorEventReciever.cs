using System;
using UnityEngine;

/// <summary>
/// Put beside an Animator or Animation: the animation's end event (AnimationFinished, called with
/// the clip or state name) is passed on to listeners as OnAnimationFinished.
/// </summary>
public class AnimatorEventReciever : MonoBehaviour
{
    public event Action<string> OnAnimationFinished;

    /// <summary>
    /// Called by the animation event at the end of a clip.
    /// </summary>
    public void AnimationFinished(string animationName)
    {
        if (OnAnimationFinished != null)
        {
            OnAnimationFinished(animationName);
        }
    }
}

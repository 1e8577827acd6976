/*
 * Animates furniture with "Open" and "Close" clips on one Animation, crossfading from whatever
 * pose the other clip has reached. It plays openSound or closeSound only when a
 * HouseObjectSoundPlayer is on the object.
 */
using ZenvoRix;
using UnityEngine;

public class ToggableOpenClose : ToggableFurniture
{
    [SerializeField]
    private Animation myAnimation;

	private float clipRatio;

    [SerializeField]
    protected string openSound;

    [SerializeField]
    protected string closeSound;

    protected HouseObjectSoundPlayer m_soundPlayer;

	protected override void InitializeInternal()
    {
        base.InitializeInternal();
        AnimationHelper.SetToEnd (myAnimation);
		// The ratio of the two clip lengths scales the crossfade duration, and dividing by the
		// Close length requires that clip to be nonzero.
		clipRatio = myAnimation["Open"].length / myAnimation["Close"].length;

        m_soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        if (m_soundPlayer != null)
        {
            m_soundPlayer.Initialize();
        }
    }

    protected override void Open(bool immediatly = false)
    {
        if (!immediatly)
        {
            myAnimation["Open"].speed = 1.0f;
            // Freezing the other clip keeps it from advancing during the crossfade.
            myAnimation["Close"].speed = 0;
            // Starting Open at one minus Close's progress resumes from the current pose. Example:
            // Close at 0.3 gives 0.7, which is within the 0.1 to 0.9 clamp, and the fade lasts 0.5
            // times clipRatio times 0.3. When nothing is playing, progress reads 1, so Open starts
            // at 0 and is clamped to 0.1.
            myAnimation["Open"].normalizedTime = 1 - GetCurrentAnimationTime("Close");
            myAnimation["Open"].normalizedTime = Mathf.Clamp(myAnimation["Open"].normalizedTime, 0.1f, 0.9f);
            myAnimation.CrossFade("Open", 0.5f * clipRatio * (1 -myAnimation["Open"].normalizedTime));
        }
        else
        {
            myAnimation.clip = myAnimation["Open"].clip;
            myAnimation.SetToPercentageAndPlay(1f);
        }

        TryToPlaySound(openSound);
    }

    protected override void Close(bool immediatly = false)
    {
        if (!immediatly)
        {
            myAnimation["Close"].speed = 1f;
            myAnimation["Open"].speed = 0f;

            myAnimation["Close"].normalizedTime = 1 - GetCurrentAnimationTime("Open");
            myAnimation["Close"].normalizedTime = Mathf.Clamp(myAnimation["Close"].normalizedTime, 0.1f, 0.9f);
            // This mirrors Open, except that the fade divides by clipRatio instead of multiplying.
            myAnimation.CrossFade("Close", 0.5f / clipRatio * (1 -myAnimation["Close"].normalizedTime));
        }
        else
        {
            myAnimation.clip = myAnimation["Close"].clip;
            myAnimation.SetToPercentageAndPlay(1f);
        }
        TryToPlaySound(closeSound);
    }

    private float GetCurrentAnimationTime(string animationName)
    {
        float nextTime = 1;
        if (myAnimation.isPlaying)
        {
            nextTime = myAnimation[animationName].normalizedTime;
        }

        return nextTime;
    }

    private void TryToPlaySound(string sound)
    {
        if (m_soundPlayer != null)
        {
            m_soundPlayer.Play(sound);
        }
    }
}

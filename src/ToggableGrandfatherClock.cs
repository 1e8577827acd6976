/*
 * Advances a clock one hour per Trigger. The hour counter wraps after 24, the clock animation
 * plays, and two hands turn in an overshoot-and-settle sequence. A flag blocks the next hour until
 * the hand sequence finishes. LoadCurrentHour restores the counter and the pointA angle.
 */
using UnityEngine;
using DG.Tweening;

public class ToggableGrandfatherClock : ToggableFurniture
{
	[SerializeField] private Transform pointA;
	[SerializeField] private Transform pointB;
	[SerializeField] private Animation clockAnimation;

	private HouseObjectSoundPlayer m_soundPlayer;
	private bool canBeTrigger = true;

	public int CurrentHour { get; private set; }

	protected override void InitializeInternal()
    {
        base.InitializeInternal();
        canBeTrigger = true;
        CurrentHour = 0;
        m_soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        m_soundPlayer.Initialize();
    }

	public void LoadCurrentHour(int hour)
    {
        // 30 degrees per hour, so hour 3 puts pointA at 90 degrees.
        pointA.localRotation = Quaternion.Euler(new Vector3(0, 0, 30 * hour));
        CurrentHour = hour;
    }

    public override void Trigger()
	{
		// clockAnimation plays on every Trigger, even while the hour advance is blocked.
		StartAnotherHour();
		clockAnimation.Play();
	}

	private void StartAnotherHour()
	{
		if (canBeTrigger)
		{
            m_soundPlayer.Play("SO_F@Grandfatherclock");
            canBeTrigger = false;
			HourCount();

			Sequence tween1 = DOTween.Sequence();
			// pointA turns 33 degrees, then back 3, a net 30 that matches LoadCurrentHour. pointB
			// turns 366, then back 6, a net 360.
			tween1.Append(
				pointA.transform.DORotate(new Vector3(0, 0, 33), 1f, RotateMode.LocalAxisAdd));
			tween1.Append(pointA.transform.DORotate(new Vector3(0, 0, -3), 0.3f, RotateMode.LocalAxisAdd));

			Sequence tween2 = DOTween.Sequence();
			tween2.Append(
				pointB.transform.DORotate(new Vector3(0, 0, 366), 1f, RotateMode.LocalAxisAdd));
			tween2.Append(pointB.transform.DORotate(new Vector3(0, 0, -6), 0.3f, RotateMode.LocalAxisAdd));

			// Only tween1 carries the callback; both sequences last 1.3 s, so they finish
			// together.
			tween1.AppendCallback(OnSeqFinished);
		}
	}

	private void HourCount()
	{
		CurrentHour += 1;

		// Hour 24 becomes 25 here and wraps to 1, so the counter runs 1 to 24 after the first
		// advance.
		if (CurrentHour > 24)
		{
			CurrentHour = 1;
		}
	}

	private void OnSeqFinished()
	{
		canBeTrigger = true;
		PlayClockSound(CurrentHour);
	}

	private void PlayClockSound(int hour)
	{

	}

    private void OnDestroy()
    {
		pointA.transform.DOKill();
		pointB.transform.DOKill();
    }

}

/*
 * Drives one splash-screen animal: after its entrance clip ends it becomes tappable and idles at
 * random, and each tap plays a greeting on both the body animator and a separate head animator.
 * Init must run first, since it caches the animator, raycast receiver and optional sound player
 * and subscribes to the animation-finished events the rest of the flow relies on. Tap handling and
 * the idle loop are switched on and off together: a tap removes both, and they return one second
 * later.
 */
using UnityEngine;
using System.Collections;
using ZenvoRix;

public class SplashAnimalController : MonoBehaviour
{
	[SerializeField] private Animator headAnimator;
	[SerializeField] private AnimatorEventReciever headAnimEventReceiver;
	
	public System.Action OnHiAnimationFinished;
	
	private SoundPlayer soundPlayer;
	private Animator animalAnimator;
	private DPRaycastReceiver raycastReceiver;
	private AnimatorEventReciever bodyAnimEventReceiver;

	public void Init ()
	{
		bodyAnimEventReceiver = GetComponent<AnimatorEventReciever>();
		bodyAnimEventReceiver.OnAnimationFinished += OnBodyAnimationFinishedHandler;
		headAnimEventReceiver.OnAnimationFinished += OnHeadAnimationFinishedHandler;

		animalAnimator = GetComponent<Animator>();
	
		raycastReceiver = GetComponent<DPRaycastReceiver>();
		
		soundPlayer = GetComponent<SoundPlayer>();
		// The sound player is optional, so every use of it is guarded.
		if(soundPlayer != null)
		{
			soundPlayer.Initialize();
		}
	}

	public void PlayAnimations ()
	{
		animalAnimator.Play("SplashScreen");
	}

	public void StopAnimations ()
	{
		animalAnimator.enabled = false;
		headAnimator.enabled = false;
	}
	
	private void OnTapHandler (DPRaycastHit hit)
	{
		DRATEREX.CrossPromotion.CPController.AnimateCrossPromotionOut();
		// Unsubscribing here and resubscribing in EnableIdleAnimation one second later ignores
		// taps made during the greeting and keeps the handler from being added twice.
		raycastReceiver.OnTouch -= OnTapHandler;
		// Stopping by name works only because the idle coroutine is always started through its
		// string name.
		StopCoroutine("IdleCoroutine");

		animalAnimator.Play("SayHi");
		headAnimator.SetTrigger("Hi");
		Invoke("EnableIdleAnimation", 1f);
		
		if(soundPlayer != null)
		{
			// The clip id joins "Hi" with the object name, so an object named Cat plays "HiCat".
			soundPlayer.Play("Hi" + gameObject.name);
		}
	}
	
	private void EnableIdleAnimation ()
	{
		raycastReceiver.OnTouch += OnTapHandler;
		StartCoroutine("IdleCoroutine");
	}
	
	#region Animator Events

	private void OnBodyAnimationFinishedHandler (string animationId)
	{
		switch (animationId)
		{
			case "SplashScreen":
			// Tapping becomes possible only once the entrance clip has finished.
			raycastReceiver.OnTouch += OnTapHandler;
			StartCoroutine("IdleCoroutine");
			break;

			case "Hi":
			if(OnHiAnimationFinished != null)
			{
				OnHiAnimationFinished();
			}
			break;

			case "DropFurniture":

			break;
		}
	}
	
	private void OnHeadAnimationFinishedHandler (string animationId)
	{
	}
	
	#endregion Animator Events
	
	#region Idle Animation

	private IEnumerator IdleCoroutine ()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(4f, 12f));
			// Range(0, 10) yields 0 to 9, so 6 to 9 pick MoveHands, about 4 times in 10.
			string idleAnimationStateToPlay = (Random.Range(0, 10) > 5f) ? "MoveHands" : "Standing";
			animalAnimator.CrossFade(idleAnimationStateToPlay, 0.2f);
			headAnimator.SetTrigger("Idle");
		}
	}
	
	#endregion Idle Animation
}

/*
 * Animates a quiz animal through separate head and body animators, sending triggers to one or both
 * and coordinating head tracking through a HeadController. Body triggers lock head rotation,
 * except for the shaking animations, which free it until the body reports the shaking animation
 * finished. A finished high-five animation raises OnAskHighFive. A coroutine started in Awake
 * fires an arm-moving idle trigger at random intervals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoRix;
using UnityEngine;

public class QuestionAnimalController : MonoBehaviour
{
	[SerializeField]
	private HeadController headController;

	public Transform effectParticle;

	public Animator headAnimator;

	public Animator bodyAnimator;

	public bool isJouniorAnimal;

	public Action OnAskHighFive;

	public HeadController HeadController
	{
		get
		{
			return headController;
		}
	}

	private void Awake()
	{
		bodyAnimator.GetComponent<AnimatorEventReciever>().OnAnimationFinished += OnBodyAnimationFinishedHandler;
		StartCoroutine(PlayMoveArmsIdleAnimation());
	}
	
	private void LateUpdate()
	{
		// Head tracking runs here only after the head controller is initialized.
		if (headController.Initialized)
		{
			headController.LateUpdate();
		}
	}

	public void SetCardToFollowLogic(CardToFollowLogic cardToFollowLogic)
	{
		headController.Init(true, cardToFollowLogic.DestCam);
	}

	public void SetHeadRotationFree(bool free)
	{
		headController.SetHeadRotationFree(free);
	}

	private void OnBodyAnimationFinishedHandler(string animationId)
	{
		if (animationId == "Shaking Head")
		{
			headController.SetHeadRotationFree(false);
		}
		else if (animationId == "HighFive")
		{
			if (OnAskHighFive != null)
			{
				OnAskHighFive();
			}
		}
	}

	public void ResetTrigger(string triggerId)
	{
		ResetBodyTrigger(triggerId);
		ResetHeadTrigger(triggerId);
	}

	public void SetTrigger(string triggerId)
	{
		SetBodyTrigger(triggerId);
		SetHeadTrigger(triggerId);
	}

	public void SetHeadTrigger(string triggerId)
	{
		headAnimator.SetTrigger(triggerId);
	}

	public void SetBodyTrigger(string triggerId, bool isShakingAnimation = false)
	{
		bodyAnimator.SetTrigger(triggerId);
		if (!isShakingAnimation)
		{
			headController.SetHeadRotationFree(false);
		}
	}

	public void ResetHeadTrigger(string triggerId)
	{
		headAnimator.ResetTrigger(triggerId);
	}

	public void ResetBodyTrigger(string triggerId)
	{
		bodyAnimator.ResetTrigger(triggerId);
	}

	public void ShakeHead()
	{
		// The integer Range excludes 100 and gives 0 to 99, so each shaking clip has an equal
		// chance; 50 or above picks the second clip.
		int random = UnityEngine.Random.Range(0, 100);
		string animation;
		if (random >= 50)
		{
			animation = "shaking_head_02";
		}
		else
		{
			animation = "shaking_head_01";
		}
		SetBodyTrigger(animation, true);
		headController.SetHeadRotationFree(true);
	}

	private IEnumerator PlayMoveArmsIdleAnimation()
	{
		while (true)
		{
			// The integer Range(4, 13) waits 4 to 12 whole seconds between triggers; the loop runs
			// until the coroutine stops along with this object.
			yield return new WaitForSeconds(UnityEngine.Random.Range(4, 13));
			SetBodyTrigger("movearms");
		}
	}
}

using System;
using DG.Tweening;
using UnityEngine;
using ZenvoRix;

/// <summary>
/// The animal of the quest mode: its body and head (QuestionAnimalController), its voice
/// (AnimalVoiceController) and its speech bubble (BubbleController). It pops out of the truck,
/// asks the questions, reacts to right and wrong cards, asks for a high five after the last right
/// card, and repeats the question when tapped while playVoiceOnTouch is set. Its head follows the
/// card in front of the camera.
/// </summary>
public class QuestModeAnimalController : MonoBehaviour
{
    /// <summary>
    /// Seconds between the last right card and the high five request, so the compliment is heard
    /// first.
    /// </summary>
    private const float HighFiveDelay = 3f;
    private const float PopDuration = 0.5f;

    public BubbleController bubbleController;

    [HideInInspector]
    public bool playVoiceOnTouch;

    [SerializeField]
    private QuestionAnimalController questionAnimalController;

    [SerializeField]
    private AnimalVoiceController animalVoiceController;

    [SerializeField]
    private CardToFollowLogic cardToFollowLogic;

    /// <summary>
    /// Receives the taps on the animal.
    /// </summary>
    [SerializeField]
    private DPRaycastReceiver touchReceiver;

    /// <summary>
    /// Raised when the animal has raised its hand for the high five (the "HighFive" body animation
    /// ended) after the last right card.
    /// </summary>
    public event Action OnHighFiveAsked;

    private Transform _animalRoot;
    private Vector3 _animalScale = Vector3.one;
    private bool _highFiveRequested;
    private bool _initialized;

    public AnimalVoiceController AnimalVoiceController
    {
        get { return animalVoiceController; }
    }

    public void Init()
    {
        if (_initialized)
        {
            return;
        }
        _initialized = true;

        _animalRoot = questionAnimalController.transform;
        _animalScale = _animalRoot.localScale;

        questionAnimalController.OnAskHighFive += HandleOnAskHighFive;

        if (cardToFollowLogic != null)
        {
            cardToFollowLogic.Init();
            cardToFollowLogic.SetHeadController(questionAnimalController.HeadController);
            questionAnimalController.SetCardToFollowLogic(cardToFollowLogic);
        }

        animalVoiceController.OnStartTalking += HandleOnStartTalking;
        animalVoiceController.OnEndTalking += HandleOnEndTalking;

        if (touchReceiver != null)
        {
            touchReceiver.OnTouch += HandleOnAnimalTouched;
        }

        bubbleController.SetBubblePosition(questionAnimalController.isJouniorAnimal);
        bubbleController.SetBubbleVisiable(false);

        // Hidden until it pops out of the truck.
        _animalRoot.localScale = Vector3.zero;
    }

    /// <summary>
    /// Gets the animal ready for a new truck round; taps only replay the question once the first
    /// question has been asked.
    /// </summary>
    public void StartAnimalController()
    {
        CancelInvoke("AskHighFive");
        playVoiceOnTouch = false;
        _highFiveRequested = false;
        questionAnimalController.SetHeadRotationFree(false);
    }

    /// <summary>
    /// The animal jumps out of the truck and waves.
    /// </summary>
    public void PopOut()
    {
        _animalRoot.DOKill();
        _animalRoot.DOScale(_animalScale, PopDuration).SetEase(Ease.OutQuad);
        bubbleController.SetBubblePosition(questionAnimalController.isJouniorAnimal);
        questionAnimalController.SetTrigger("Hi");
    }

    /// <summary>
    /// The animal goes back into the truck at the end of a round.
    /// </summary>
    public void PopIn()
    {
        CancelInvoke("AskHighFive");
        playVoiceOnTouch = false;
        _highFiveRequested = false;
        animalVoiceController.ForceStopSequence();
        bubbleController.SetBubbleVisiable(false);
        _animalRoot.DOKill();
        _animalRoot.DOScale(Vector3.zero, PopDuration).SetEase(Ease.OutQuad);
    }

    public void PlayAnimalVoice(int level, CardId cardId, char letter, bool isLetterEndType, bool cutOutPreviousQuestion)
    {
        animalVoiceController.TryPlayQuestionVoice(level, cardId, letter, isLetterEndType, cutOutPreviousQuestion);
    }

    /// <summary>
    /// The animal cheers and praises the card; after the last question it then asks for a high
    /// five.
    /// </summary>
    public void GiveRightFeedback(bool moreQuestions, CardId cardId)
    {
        CancelInvoke("AskHighFive");
        questionAnimalController.SetTrigger("Happy");
        animalVoiceController.PlayComplimentVoice(cardId);

        if (!moreQuestions)
        {
            playVoiceOnTouch = false;
            Invoke("AskHighFive", HighFiveDelay);
        }
    }

    /// <summary>
    /// The animal shakes its head, names the wrong card and says it is not that one.
    /// </summary>
    public void GiveWrongFeedback(CardId cardId)
    {
        questionAnimalController.ShakeHead();
        bubbleController.PlayBubbleShakeAnimation();
        animalVoiceController.PlayWrongVoice(cardId);
    }

    /// <summary>
    /// After five wrong cards the animal gives up on the question: its bubble goes away until the
    /// next question is asked.
    /// </summary>
    public void OnFiveAnswersWrong()
    {
        bubbleController.PlayBubbleHideAnimation();
    }

    /// <summary>
    /// The high five is done: the animal goes back to idle and thanks the player.
    /// </summary>
    public void FinishHighFive()
    {
        _highFiveRequested = false;
        questionAnimalController.SetTrigger("GoToIdle");
        bubbleController.PlayBubbleHideAnimation();
        animalVoiceController.ForceStopSequence();
        animalVoiceController.PlayThanksVoice();
    }

    private void AskHighFive()
    {
        _highFiveRequested = true;
        questionAnimalController.SetHeadRotationFree(false);
        // Played as a state (not a trigger) so that its end is reported by the body animator's
        // event receiver, which raises QuestionAnimalController.OnAskHighFive.
        questionAnimalController.bodyAnimator.CrossFade("HighFive", 0.2f);
        animalVoiceController.PlayHighFiveVoice();
    }

    /// <summary>
    /// An idle arm move (QuestionAnimalController's "movearms" trigger) can cut the raised hand
    /// short before its end is reported; the animal then raises it again until the high five.
    /// </summary>
    private void Update()
    {
        if (_highFiveRequested && !questionAnimalController.bodyAnimator.GetCurrentAnimatorStateInfo(0).IsName("HighFive"))
        {
            questionAnimalController.bodyAnimator.CrossFade("HighFive", 0.2f);
        }
    }

    private void HandleOnAskHighFive()
    {
        if (_highFiveRequested && OnHighFiveAsked != null)
        {
            OnHighFiveAsked();
        }
    }

    private void HandleOnAnimalTouched(DPRaycastHit hit)
    {
        if (playVoiceOnTouch)
        {
            animalVoiceController.OnTouchHandler();
        }
    }

    private void HandleOnStartTalking()
    {
        questionAnimalController.SetHeadTrigger("Talk");
    }

    private void HandleOnEndTalking()
    {
        questionAnimalController.SetHeadTrigger("StopTalk");
    }

    private void OnDestroy()
    {
        if (_animalRoot != null)
        {
            _animalRoot.DOKill();
        }

        if (!_initialized)
        {
            return;
        }

        if (questionAnimalController != null)
        {
            questionAnimalController.OnAskHighFive -= HandleOnAskHighFive;
        }
        if (animalVoiceController != null)
        {
            animalVoiceController.OnStartTalking -= HandleOnStartTalking;
            animalVoiceController.OnEndTalking -= HandleOnEndTalking;
        }
        if (touchReceiver != null)
        {
            touchReceiver.OnTouch -= HandleOnAnimalTouched;
        }
    }
}

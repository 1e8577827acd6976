/*
 * Drives an animal character that appears when an AR target is scanned. Awake applies the
 * inventory clothing texture to its renderer and looks up the spelling controller and sound
 * player. DoOnCaptured starts the entrance sequence: the door shows on its first frame, holds for
 * one second, then plays with a door-opening sound. At the same time it subscribes to the
 * animator's finished events. The handler removes itself on the first event of any name, then
 * hides the door after "ScanEnterDoor" or plays a sound after "Hi". FinishEnterDoorAnimation cuts
 * the sequence short and sends both animators to idle, and DoOnAttachModel drops the subscription
 * and stops the door sound.
 */
using UnityEngine;
using System.Collections;
using ZenvoRix;
using UnityEngine.Serialization;

public class AnimalTarget : ArTarget {
    [SerializeField, FormerlySerializedAs("bodyAnimator")]
    private Animator _bodyAnimator;
    [SerializeField, FormerlySerializedAs("headAnimator")]
    private Animator _headAnimator;
    [SerializeField, FormerlySerializedAs("doorAnimation")]
    private Animation _doorAnimation;
    [SerializeField, FormerlySerializedAs("clotheId")]
    private int _clotheId;
    [SerializeField, FormerlySerializedAs("clotheInventory")]
    private ClothesInventory _clotheInventory;
    [SerializeField, FormerlySerializedAs("clothe")]
    private Renderer _clothe;
    [SerializeField, FormerlySerializedAs("animatorEventReceiver")]
    private AnimatorEventReciever _animatorEventReceiver;

    private SoundPlayer _soundPlayer;

    [SerializeField, FormerlySerializedAs("clotheRenderer")]
    private Renderer _clotheRenderer;

    public SpellingAnimalController SpellingAnimalController { get; private set; }

    /// <summary>
    /// Handle of the running entrance coroutine, kept so FinishEnterDoorAnimation can stop it; only
    /// DoOnCaptured assigns it.
    /// </summary>
    private Coroutine _playEnteranceAnimation;

    protected override void Awake() {
        base.Awake();

        // The inventory entry for _clotheId supplies the starting clothing; the "_UseSecondUV"
        // flag is 0 here and is set to 1 when ApplyARTexture applies a scanned texture.
        Texture texture = _clotheInventory.GetTexture(_clotheId).texture;
        _clothe.material.SetTexture("_ClothesTex", texture);
        _clothe.material.SetFloat("_UseSecondUV", 0.0f);

        // Taken from the inherited model object and may be null, which is why both follow-notifier
        // helpers check it first.
        SpellingAnimalController = model.GetComponent<SpellingAnimalController>();
        _soundPlayer = GetComponent<SoundPlayer>();
    }

    private void ShowDoor() {
        _doorAnimation.gameObject.SetActive(true);
    }

    private void HideDoor() {
        _doorAnimation.gameObject.SetActive(false);
    }

    private void SetCharacterToFollowNotifier(CharacterToFollowLogic characterToFollowNotifier) {
        if (SpellingAnimalController != null) {
            SpellingAnimalController.SetCharacterToFollowNotifier(characterToFollowNotifier);
        }
    }

    private void ResetCharacterToFollowNotifier() {
        if (SpellingAnimalController != null) {
            SpellingAnimalController.ResetCharacterToFollowNotifier();
        }
    }

    private void OnAnimationFinishedHandler(string animationFinished) {
        // The handler unsubscribes before checking the name, so only the first finished event
        // after capture is handled, whatever animation sent it.
        _animatorEventReceiver.OnAnimationFinished -= OnAnimationFinishedHandler;
        if (animationFinished == "ScanEnterDoor") {
            HideDoor();

        }
        else if (animationFinished == "Hi") {
            _soundPlayer.Play("EnterDoor");
        }
    }

    public override string GetARTextureFilterId() {
        // Must match the property name that Awake and ApplyARTexture write the clothing texture
        // into.
        return "_ClothesTex";
    }

    public override void ApplyARTexture(Texture2D texture) {
        _clotheRenderer.material.SetFloat("_UseSecondUV", 1.0f);
        _clotheRenderer.material.SetTexture("_ClothesTex", texture);
        currentTexture = texture;
    }

    public override void DoOnStartConfirm(ConfirmAction confirmAction) {
        SetCharacterToFollowNotifier(confirmAction.BreakWordAction.CharacterToFollowNotifier);
    }

    public override void DoOnCaptured() {
        // Removing before adding leaves exactly one subscription, even when the target is captured
        // several times.
        _animatorEventReceiver.OnAnimationFinished -= OnAnimationFinishedHandler;
        _animatorEventReceiver.OnAnimationFinished += OnAnimationFinishedHandler;
        ResetCharacterToFollowNotifier();
        _playEnteranceAnimation = StartCoroutine(PlayEntranceAnimation());
    }

    private IEnumerator PlayEntranceAnimation() {
        ShowDoor();
        _bodyAnimator.SetTrigger("ScanStartAnimation");
        _headAnimator.SetTrigger("ScanStartAnimation");
        // Time 0 and speed 0 followed by Play shows the door frozen on its first frame; after the
        // one-second wait, speed 1 and a second Play run the clip.
        _doorAnimation["Scan Animal Enter Door"].time = 0;
        _doorAnimation["Scan Animal Enter Door"].speed = 0;
        _doorAnimation.Play("Scan Animal Enter Door");
        yield return new WaitForSeconds(1);
        _doorAnimation["Scan Animal Enter Door"].speed = 1;
        _doorAnimation.Play("Scan Animal Enter Door");
        _soundPlayer.Play("SO_SCAN_doorOpen");
    }

    protected override void DoOnAttachModel() {
        _animatorEventReceiver.OnAnimationFinished -= OnAnimationFinishedHandler;
        _soundPlayer.Stop("SO_SCAN_doorOpen", -1f);
    }

    public void FinishEnterDoorAnimation() {
        // Stopping during the one-second hold means the door never plays its opening and the door
        // sound never starts; the door is hidden either way.
        StopCoroutine(_playEnteranceAnimation);
        HideDoor();
        _bodyAnimator.SetTrigger("GoToIdle");
        _headAnimator.SetTrigger("GoToIdle");
    }

    public void PlayHiAnimation() {
        // Only the body animator is triggered; its "Hi" finished event plays the EnterDoor sound,
        // but only if the handler is still subscribed.
        _bodyAnimator.SetTrigger("Hi");
    }
}

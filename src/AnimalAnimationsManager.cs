/*
 * Drives an animal's separate head and body Animators: crossfades named after enum members, checks
 * of the current state, and additive body layers whose weights change through one
 * AdditiveAnimationPlayer kept per layer index. Init must run first, since it creates the player
 * dictionary and the removal list and makes sure each animator carries an AnimatorEventReciever,
 * adding one if absent. Update advances every live player, then drops those that reported
 * finishing, and saves the layer 0 state of both animators so OnEnable can snap back to it after
 * the object is re-enabled.
 */
using System;
using System.Collections.Generic;

using UnityEngine;



/// <summary>
/// Handles the animations of the animal.
/// </summary>
[Serializable]
public class AnimalAnimationsManager
{
    // head animator
    [SerializeField]
    private Animator headAnimator;
    /// <summary>
    /// The setter is empty, so assignments are discarded; the value is the receiver cached by Init,
    /// null before Init or when that animator is missing.
    /// </summary>
    public AnimatorEventReciever BodyAnimatorEventReceiver
    {
        get { return bodyAnimatorEventReceiver; }
        private set { }
    }
    public AnimatorEventReciever HeadAnimatorEventReceiver
    {
        get { return headAnimatorEventReceiver; }
        private set { }
    }

    /// <summary>
    /// Full-path hash of head layer 0, refreshed every Update and replayed by OnEnable.
    /// </summary>
    private int lastHeadStateHash;

    [SerializeField]
    private Animator bodyAnimator;
    private int lastBodyStateHash;

    private AnimatorEventReciever bodyAnimatorEventReceiver;
    private AnimatorEventReciever headAnimatorEventReceiver;

    public void Init()
    {
        // Rebuilt on each Init, so a second Init discards any players still fading.
        additiveAnimationsInProcess = new Dictionary<int, AdditiveAnimationPlayer>();
        processKeyList = new List<int>();

        if (bodyAnimator == null)
        {
            AR.Logger.LogError("Error: no body animator was attached to animal");
        }
        else
        {
            bodyAnimatorEventReceiver = bodyAnimator.GetComponent<AnimatorEventReciever>();
            if (bodyAnimatorEventReceiver == null)
                bodyAnimatorEventReceiver = bodyAnimator.gameObject.AddComponent<AnimatorEventReciever>();
        }

        if (headAnimator == null)
        {
            AR.Logger.LogError("Error: no head animator was attached to animal");
        }
        else
        {
            headAnimatorEventReceiver = headAnimator.GetComponent<AnimatorEventReciever>();
            if (headAnimatorEventReceiver == null)
                headAnimatorEventReceiver = headAnimator.gameObject.AddComponent<AnimatorEventReciever>();
        }
    }

    /// <summary>
    /// Looks the component up on every call instead of returning the receiver cached by Init.
    /// </summary>
    public AnimatorEventReciever GetBodyAnimatorEventReceiver()
    {
        return bodyAnimator.GetComponent<AnimatorEventReciever>();
    }

    public AnimatorEventReciever GetHeadAnimatorEventReceiver()
    {
        return headAnimator.GetComponent<AnimatorEventReciever>();
    }

    /// <summary>
    /// Plays an animation with a crossfade in both: head and body
    /// </summary>
    /// <param name="animation">The animation to play</param>
    public void CrossFadeAnimation(AnimalAnimation animation, float duration = 0.2f, float normalizedTime = 0, int layerId = 0)
    {
        // The enum member's name is used as the state name, so a member named X plays the Animator
        // state named X on both animators.
        string animationStringValue = animation.ToString();

        headAnimator.CrossFade(animationStringValue, duration, layerId, normalizedTime);
        bodyAnimator.CrossFade(animationStringValue, duration, layerId, normalizedTime);
    }

    /// <summary>
    /// Plays an head animation with a crossfade transition in the head animator
    /// </summary>
    /// <param name="animation">The animation to play.</param>
    public void CrossFadeHeadAnimation(AnimalHeadAnimation animation, float transitionDuration = 0.2f, float normalizedTime = 0, int layerId = 0)
    {
        string animationStringValue = animation.ToString();

        headAnimator.CrossFade(animationStringValue, transitionDuration, layerId, normalizedTime);
    }

    /// <summary>
    /// Plays an body animation with a crossfade transition in the boddy animator
    /// </summary>
    /// <param name="animation">The animation to play</param>
    public void CrossFadeBodyAnimation(AnimalAnimation animation, float transitionDuration = 0.2f, float normalizedTime = 0, int layerId = 0)
    {
        string animationStringValue = animation.ToString();

        bodyAnimator.CrossFade(animationStringValue, transitionDuration, layerId, normalizedTime);
    }

    /// <summary>
    /// Reuses the layer's existing player by retargeting it to weight 1; otherwise it creates one,
    /// subscribes the finish handler so Update can remove it later, and registers it under the
    /// layer.
    /// </summary>
    private void AddAdditiveAnimation(int layerId)
    {
        //if exists, then update the target
        additiveAnimationPlayer = null;
        if (additiveAnimationsInProcess.TryGetValue(layerId, out additiveAnimationPlayer))
        {
            additiveAnimationPlayer.UpdateTargetWeight(1);
        }
        else
        {
            additiveAnimationPlayer = new AdditiveAnimationPlayer(bodyAnimator, layerId, 1, 1);
            additiveAnimationPlayer.OnAdditiveAnimationFinished += OnAdditiveAnimationFinishedHandler;

            additiveAnimationsInProcess.Add(layerId, additiveAnimationPlayer);
        }
    }

    public void PlayAdditiveBodyAnimation(string animationName, int layerId, float normalizedTime)
    {
        int animationHash = Animator.StringToHash(animationName);

        // A normalizedTime of exactly 1 skips the player and sets the layer to full weight at
        // once; Animal.OnEnable passes 1 to restore a holding pose instantly, while the default 0
        // goes through a player.
        if (normalizedTime != 1)
        {
            AddAdditiveAnimation(layerId);
        }
        else
        {
            bodyAnimator.SetLayerWeight(layerId, 1);
        }

        bodyAnimator.Play(animationHash, layerId, normalizedTime);
    }

    /// <summary>
    /// Mirrors AddAdditiveAnimation with target weight 0; a player is created even when the layer
    /// was never started, so stopping an unknown layer still goes through the same fade path.
    /// </summary>
    public void StopAdditiveBodyAnimation(int layerId)
    {
        //if exists, then update the target
        additiveAnimationPlayer = null;
        if (additiveAnimationsInProcess.TryGetValue(layerId, out additiveAnimationPlayer))
        {
            additiveAnimationPlayer.UpdateTargetWeight(0);
        }
        else
        {
            additiveAnimationPlayer = new AdditiveAnimationPlayer(bodyAnimator, layerId, 0, 1);
            additiveAnimationPlayer.OnAdditiveAnimationFinished += OnAdditiveAnimationFinishedHandler;

            additiveAnimationsInProcess.Add(layerId, additiveAnimationPlayer);
        }
    }

    /// <summary>
    /// Only the current state of the given layer is checked, so a state that is still being
    /// crossfaded into does not match yet.
    /// </summary>
    public bool IsHeadAnimationPlaying(string animationName, int layerId = 0)
    {
        return headAnimator.GetCurrentAnimatorStateInfo(layerId).IsName(animationName);
    }

    public bool IsBodyAnimationPlaying(string animationName, int layerId = 0)
    {
        return bodyAnimator.GetCurrentAnimatorStateInfo(layerId).IsName(animationName);
    }

    /// <summary>
    /// Applies one weight to the same layer index on both animators, so both controllers need that
    /// layer.
    /// </summary>
    public void SetLayerWeight(int layerId, float weight)
    {
        headAnimator.SetLayerWeight(layerId, weight);
        bodyAnimator.SetLayerWeight(layerId, weight);
    }


    private const float addAdditiveAnimationSpeed = 0.1f;
    private Dictionary<int, AdditiveAnimationPlayer> additiveAnimationsInProcess;
    private List<int> processKeyList;
    private AdditiveAnimationPlayer additiveAnimationPlayer;
    private int keyListCount;
    /// <summary>
    /// Used to update the animation and process aditive animations.
    /// </summary>
    public void Update()
    {
        // Players may finish inside this loop, but their handler only queues the layer, because
        // removing entries while enumerating the dictionary would throw.
        foreach (var animPlayer in additiveAnimationsInProcess)
        {
            animPlayer.Value.Update();
        }

        // Queued layers are removed after the loop; for example, if layers 2 and 3 finish in the
        // same frame, both are removed here and the list is cleared.
        keyListCount = processKeyList.Count;
        if (keyListCount > 0)
        {
            for (int i = 0; i < keyListCount; i++)
            {
                additiveAnimationsInProcess.Remove(processKeyList[i]);
            }
            processKeyList.Clear();
        }

        // Hashes are saved only when both animators exist, so the values from the last full frame
        // are kept otherwise.
        if (headAnimator != null && bodyAnimator != null)
            SaveAnimatorsInfo(0);
    }

    private void SaveAnimatorsInfo(int layerId)
    {
        lastHeadStateHash = headAnimator.GetCurrentAnimatorStateInfo(layerId).fullPathHash;
        lastBodyStateHash = bodyAnimator.GetCurrentAnimatorStateInfo(layerId).fullPathHash;
    }

    private void OnAdditiveAnimationFinishedHandler(int layerId)
    {
        // The indexer expects the layer to still be registered; the handler is detached before the
        // layer is queued for removal in Update.
        additiveAnimationsInProcess[layerId].OnAdditiveAnimationFinished -= OnAdditiveAnimationFinishedHandler;
        processKeyList.Add(layerId);
    }

    /// <summary>
    /// Used to update the blend value of the animations.
    /// </summary>
    /// <param name="value">The value between -1 and 1 to set the blend</param>
    public void UpdateBlendValue(float value)
    {
        // Sets only the body animator's "Blend" float; the head animator is not touched.
        bodyAnimator.SetFloat("Blend", value);
    }

    /// <summary>
    /// A zero-length crossfade at normalized time 1 jumps each animator straight to the end of the
    /// state saved by the last Update, on layer 0.
    /// </summary>
    public void OnEnable()
    {
        //update the animations cuz when we re-enable, the animation may be different to the one we current are have ;)
        headAnimator.CrossFade(lastHeadStateHash, 0, 0, 1);
        bodyAnimator.CrossFade(lastBodyStateHash, 0, 0, 1);
    }
}

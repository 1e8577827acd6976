using System.Collections;
using DG.Tweening;
using EasyEditor;
using UnityEngine;



/// <summary>
/// Ties the animal's state machine, head controller, clothes, eating, drinking and dancing
/// together. Initialize must run before any other member, because the receiver, look logic,
/// particle handler and sound player are only fetched there.
/// </summary>
public class Animal : MonoBehaviour, IInitializable
{
    [SerializeField][Inspector(rendererType = "InlineClassRenderer")]
    private AnimalFSM animalFSM = null;

    [SerializeField]
    private Transform animalAnchorPoint;
    public Transform AnimalAnchorPoint { get { return animalAnchorPoint; } }

    [SerializeField][Inspector(rendererType = "InlineClassRenderer")]
    private HeadController headController = null;
    public HeadController HeadController { get { return headController; } }

    /// <summary>
    /// Used by external sources to set an initial position to the animal.
    /// </summary>
    [SerializeField]
    private Transform animalCenter = null;

    /// <summary>
    /// Used to indicate where to put the small objects in the mouth of the animal
    /// </summary>
    [SerializeField]
    private Transform mouthPoint;
    public Transform MouthPoint
    {
        get { return mouthPoint; }
        set { }
    }

    /// <summary>
    /// Used to spawn particles when animals eat
    /// </summary>
    [SerializeField]
    private Transform eatParticlesPoint;

    /// <summary>
    /// Component used to receive and lose small objects (clothes, glasses, caps, hats, coats...)
    /// </summary>
    private AnimalSmallObjectsReceiver smallObjectsReceiver;

    private bool leftHandIsHoldingObject;
    private bool rightHandIsHoldingObject;

    public bool isHavingShower;

    private bool disabled;

    private bool dancingIsEnabled;

    public AnimalState previousStateToDancingState;

    public int CurrentClotheTextureID
    {
        get { return smallObjectsReceiver.GetCurrentClothesId(); }
    }

    public void SetClothe(Texture texture)
    {
        smallObjectsReceiver.SetClotheByTexture(texture);
    }

    public void SetClothe(int clotheId)
    {
        smallObjectsReceiver.SetClotheByID(clotheId);
    }

    public void RemoveClothe()
    {
        smallObjectsReceiver.RemoveClothe();
    }

    public Texture2D GetClotheARTexture()
    {
        return smallObjectsReceiver.GetClotheTexture();
    }

    /// <summary>
    /// Used for doing the animal look at a specific gameobject
    /// </summary>
    private AnimalLookLogic m_animalLookLogic;
    public AnimalLookLogic AnimalObjectToFollowLogic
    {
        get { return m_animalLookLogic; }
    }

    private AnimalOnGrid animalOnGrid;

    private HouseObjectSoundPlayer m_soundPlayer;

    /// <summary>
    /// The initial setup of the animal
    /// </summary>
    public void Initialize()
    {
        // get the components
        animalOnGrid = GetComponent<AnimalOnGrid>();
        // The clothes members forward to this receiver, so they need Initialize to have run first.
        smallObjectsReceiver = GetComponent<AnimalSmallObjectsReceiver>();

        // setup
        m_animalLookLogic = new AnimalLookLogic(headController);
        headController.Init(true, Camera.main);
        particlesColorHandler = GetComponent<ParticlesColorHandler>();

        Init();
    }

    /// <summary>
    /// Triggers that the animal is disabling this frame
    /// </summary>
    public void OnDisable()
    {
        // The flag stops the FSM and head controller from updating until OnEnable clears it.
        animalFSM.OnDisable();        disabled = true;
    }

    /// <summary>
    /// Triggers that the animal is enabled now
    /// </summary>
    private void OnEnable()
    {        animalFSM.OnEnable();
        disabled = false;

        // check if we are already holding an object
        if (leftHandIsHoldingObject)
        {
            // A normalized time of 1 makes the animation manager set the layer weight straight to
            // 1 with no fade, so a held object looks held as soon as the animal reappears.
            PlayAdditiveAnimation(AnimalAdditiveAnimation.HoldingObjectLeftHand, 1f);
        }

        if (rightHandIsHoldingObject)
        {
            PlayAdditiveAnimation(AnimalAdditiveAnimation.HoldingObjectRightHand, 1f);
        }
    }

    private void Update()
    {
        if (!disabled)
        {
            // update the current state of the animal (each frame)
            animalFSM.Update();
        }
    }

    private void LateUpdate()
    {
        if (!disabled)
        {
            // update the rotation of the head (each frame)
            headController.LateUpdate();
        }
    }

    private void FixedUpdate()
    {
        if (!disabled)
        {
            // update the Fixed Update of the current state (each frame)
            animalFSM.FixedUpdate();
        }
    }

    public void Init()
    {
        // init the FSM
        animalFSM.Init();

        // set the initial state of the animal
        ChangeState(new IdleState());

        // get the sound first
        m_soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        // The sound player must be fetched here before any PlayOneShot call, such as those made by
        // Eat and Drink.
        m_soundPlayer.Initialize();
    }

    /// <summary>
    /// Indicates if this animal can dance
    /// </summary>
    /// <returns></returns>
    public bool CanDance()
    {
        // Dancing needs all three: the flag set through SetDancingEnabled, placement on the grid,
        // and a current state that allows it. The current state is expected to be an AnimalState
        // here and in the other state queries.
        return dancingIsEnabled && !animalOnGrid.IsNotPlacedOnGrid() && (animalFSM.GetCurrentState() as AnimalState).CanDance;
    }

    public bool CanWatchTV()
    {
        return (animalFSM.GetCurrentState() as AnimalState).CanWatchTV;
    }

    public void NotifyTVToAnimal(ToggableTelevision tv)
    {
        (animalFSM.GetCurrentState() as AnimalState).NotifyTV(tv);
    }

    public void TryPlayHavingShowerAnimation()
    {
        var currentState = animalFSM.GetCurrentState();
        if (currentState is HavingShowerState)
        {
            (currentState as HavingShowerState).PlayHavingShowerAnimation();
        }
    }

    public void TryStopHavingShowerAnimation()
    {
        var currentState = animalFSM.GetCurrentState();
        if (currentState is HavingShowerState)
        {
            (currentState as HavingShowerState).StopHavingShowerAnimation();
        }
    }
    /// <summary>
    /// Changes the state of the animal to a new state
    /// </summary>
    /// <param name="state">The new state</param>
    public void ChangeState(AnimalState state)
    {
        var currentState = animalFSM.GetCurrentState();

        // States are compared by runtime type, so asking for a new instance of the current state's
        // type is ignored and logged. When there is no current state yet, the change always
        // happens.
        if (currentState == null || currentState.GetType() != state.GetType())
        {
            // The outgoing state is remembered only when entering DancingState. Any other change
            // clears it, so dancing can only hand back to the state it interrupted.
            previousStateToDancingState = state is DancingState ? animalFSM.GetCurrentState() as AnimalState : null;
            // The shower flag always follows the newest state, and DancingState is built from it.
            isHavingShower = state is HavingShowerState;
            animalFSM.ChangeState(state, this);
        }
        else
        {
            AR.Logger.Log("Warning: animal tried to change to his current state " + state.ToString());
        }
    }

    public bool CanReceiveSmallObjects()
    {
        AnimalState state = animalFSM.GetCurrentState() as AnimalState;
        return state.CanReceiveSmallObjects;
    }

    public bool CanFollowSmallObjects()
    {
        return (animalFSM.GetCurrentState() as AnimalState).CanFollowSmallObjects;
    }

    public void DropSmallObjects()
    {
        // reset the current object
        smallObjectsReceiver.DropSmallObjects();
    }

    public void HoldObjectWithHand(AnimalHand hand, float normalizedTime = 0f)
    {
        switch (hand)
        {
            case AnimalHand.Left:
                leftHandIsHoldingObject = true;
                // Left hand maps to body layer 3 and right hand to layer 2.
                // StopHoldingObjectWithHand and PlayAdditiveAnimation must keep the same mapping.
                animalFSM.AnimationsManager.PlayAdditiveBodyAnimation("HoldObject", 3, normalizedTime);
                break;

            case AnimalHand.Right:
                rightHandIsHoldingObject = true;
                animalFSM.AnimationsManager.PlayAdditiveBodyAnimation("HoldObject", 2, normalizedTime);
                break;
        }
    }

    public void StopHoldingObjectWithHand(AnimalHand hand, float normalizedTime = 0f)
    {
        switch (hand)
        {
            case AnimalHand.Left:
                leftHandIsHoldingObject = false;
                animalFSM.AnimationsManager.StopAdditiveBodyAnimation(3);
                break;

            case AnimalHand.Right:
                rightHandIsHoldingObject = false;
                animalFSM.AnimationsManager.StopAdditiveBodyAnimation(2);
                break;
        }
    }

    public bool IsHoldingObject()
    {
        return leftHandIsHoldingObject || rightHandIsHoldingObject;
    }

    public void PlayAdditiveAnimation(AnimalAdditiveAnimation additiveAnimation, float normalizedTime = 0f)
    {
        switch (additiveAnimation)
        {
            case AnimalAdditiveAnimation.HoldingObjectLeftHand:
                leftHandIsHoldingObject = true;
                animalFSM.AnimationsManager.PlayAdditiveBodyAnimation("HoldObject", 3, normalizedTime);
                break;

            case AnimalAdditiveAnimation.HoldingObjectRightHand:
                rightHandIsHoldingObject = true;
                animalFSM.AnimationsManager.PlayAdditiveBodyAnimation("HoldObject", 2, normalizedTime);
                break;
        }
    }

    public void Eat(SmallObject so)
    {
        // The object shrinks to zero over 1 second while its delete animation runs. DeleteSO
        // destroys it once that animation reports it has finished.
        so.transform.DOScale(Vector3.zero, 1f);

        so.StartDeleteAnimation();
        so.OnDeleteAnimationFinished += DeleteSO;
        (animalFSM.GetCurrentState() as AnimalState).DoEatAction();

        PlayEatParticles();
        PlayOneShot("SO_Animal@Eating");
    }

    private void DeleteSO(SmallObject so)
    {
        so.DestroyDeletable();
    }

    /// <summary>
    /// Set whether or not this animal can play the dance behaviour
    /// </summary>
    /// <param name="enabled">Specifies if the animal can dance or not.</param>
    public void SetDancingEnabled(bool enabled)
    {
        if (dancingIsEnabled != enabled)
        {
            dancingIsEnabled = enabled;
            // This only acts when the flag actually flips. Enabling enters DancingState when
            // CanDance allows it. Disabling hands back the state that dancing interrupted, if one
            // was recorded.
            if (CanDance())
            {
                ChangeState(new DancingState(this.isHavingShower));
            }
            else
            {
                if (previousStateToDancingState != null)
                {
                    //Avoid setting MirrorState as Animal Behavior
                    if (previousStateToDancingState is MirrorState)
                    {
                        ChangeState(new IdleState());
                    }
                    else
                    {
                        // The same state instance that was active before dancing is reused, not a
                        // fresh one.
                        ChangeState(previousStateToDancingState);
                    }
                    previousStateToDancingState = null;
                }
            }
        }
    }

    private PoolingEffectPair eatingCrumbsEffect;

    private ParticlesColorHandler particlesColorHandler;

    private void PlayEatParticles()
    {
        // Stops a crumb effect that is still running and cancels its pending stop. Otherwise the
        // earlier timer would end the new effect before its 2 seconds.
        if (eatingCrumbsEffect != null)
        {
            CancelInvoke("StopEatParticles");
            StopEatParticles();
        }

        eatingCrumbsEffect = HouseController.Instance.EffectManager.PlayPoolingEffect(EffectsType.Eating_Crumbs, eatParticlesPoint.transform.position, eatParticlesPoint.transform.rotation, 0f, eatParticlesPoint, -1);
        particlesColorHandler.OnPlayParticlesAtPosition(eatParticlesPoint);
        Invoke("StopEatParticles", 2f);
    }

    private void StopEatParticles()
    {
        HouseController.Instance.EffectManager.StopPoolingEffect(eatingCrumbsEffect);
        particlesColorHandler.OnStopParticles();
        eatingCrumbsEffect = null;
    }

    /// <summary>
    /// Drinks the small object setting its animation duration
    /// </summary>
    /// <param name="so">The object to drink</param>
    public void Drink(SmallObject so)
    {
        ConsumeSmallObject(so);
        PlayOneShot("SO_Animal@Drinking");
        (animalFSM.GetCurrentState() as AnimalState).DoDrinkAction();
    }

    private Tweener drinkTweener;

    private void ConsumeSmallObject(SmallObject so)
    {
        so.DisablePhysic();
        so.DisableColliders();
        // Adds a 50 degree tilt about the world X axis to the current rotation over 1 second.
        drinkTweener = so.transform.DORotate(Vector3.right * 50, 1.0f, RotateMode.WorldAxisAdd);
        drinkTweener.OnComplete(() => OnCompleteConsumeSO(so));
    }

    private void OnCompleteConsumeSO(SmallObject so)
    {
        // The state is checked when the tilt ends, not when drinking starts. A state change during
        // that second drops the object instead of keeping it.
        if (((AnimalState)this.animalFSM.GetCurrentState()).CanReceiveSmallObjects)
        {
            (animalFSM.GetCurrentState() as AnimalState).DoPlayHappyFace();
            GetComponent<AnimalSmallObjectsReceiver>().TryKeepSmallObject(so);
        }
        else
        {
            DropSmallObjects();
        }
    }

    public Vector3 GetPosition()
    {
        return animalCenter.transform.position;
    }


    public delegate IEnumerator AnimalCoroutine();

    /// <summary>
    /// Indicates if this animal is a junior
    /// </summary>
    /// <returns></returns>
    public bool IsJuniorAnimal()
    {
        // check if this animal is a junior animal
        // this is a workaround, really we should have a list in external source that tell us the things about this animal, like if he is a junior or what grid they belong, etc...
        if (animalOnGrid.GridObjectType == GridObjectType.ZenleTix ||
            animalOnGrid.GridObjectType == GridObjectType.MeiMei ||
            animalOnGrid.GridObjectType == GridObjectType.Richy ||
            animalOnGrid.GridObjectType == GridObjectType.Tao ||
            animalOnGrid.GridObjectType == GridObjectType.Ziggy
            )
            return false;
        else
            return true;
    }

    public void PlayOneShot(string sound_name)
    {
        m_soundPlayer.Play(sound_name);
    }

    public void TriggerSayHi()
    {
        // A random 0 to 1 second delay staggers greetings when several animals are triggered
        // together.
        Invoke("SayHi", Random.Range(0f, 1f));
    }

    private void SayHi()
    {
        (animalFSM.GetCurrentState() as AnimalState).DoHi(animalOnGrid.GridObjectType);
    }

    private void OnDestroy()
    {
        // Only the most recent drink tween is tracked. Killing it keeps its completion callback
        // from running on a destroyed animal.
        if (drinkTweener != null)
        {
            drinkTweener.Kill();
        }
    }
}

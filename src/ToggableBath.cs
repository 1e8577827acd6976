/*
 * Drives a bath whose water mesh scales with one reusable, speed-based tween running from
 * MinimumLevel to 1. Trigger moves between filling, pausing a fill and draining: a full bath
 * drains, a running fill pauses, and a paused or empty bath resumes filling. Reaching the top
 * marks the bath full. Draining back to the start resets it to empty, hides the water and bubbles,
 * and stops shower animations. Animals that start or finish interacting are tracked so their
 * shower animation follows the water state. InitializeInternal builds the tween and the list, so
 * it must run before the other members.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class ToggableBath : ToggableFurniture
{
    private enum AnimalInBathStates
    {
        Idle,
        HavingShower
    }

    private PoolingEffectPair _effect;

    [FormerlySerializedAs("water")]
    [SerializeField] 
    public Transform Water;
    [FormerlySerializedAs("waterSource")]
    [SerializeField]
    public Transform WaterSource;
    private Tweener _tween;
    private ParticlesColorHandler _particlesColorHandler;
    [FormerlySerializedAs("bubbles")]
    [SerializeField]
    private BubblesBath _bubbles;

    /// <summary>
    /// Water scale of an empty bath; any level at or below it counts as empty.
    /// </summary>
    private const float MinimumLevel = 0.32f;
    private bool _emptyingBath;
    private bool _full;
    public float BathLevel { get; private set; }
    public bool IsEmpty { get; private set; }
    [FormerlySerializedAs("dragger")]
    [SerializeField]
    private GridObjectDragger _dragger;
    private HouseObjectSoundPlayer _soundPlayer;

    private List<AnimalOnGrid> _animalsInBath;
    
    public ToggableBath()
    {
        BathLevel = 0f;
    }
    
    protected override void InitializeInternal()
    {
        base.InitializeInternal();
        // SetSpeedBased makes 0.5 a rate in units per second, so a full fill from 0.32 to 1 takes
        // 1.36 s. SetAutoKill(false) keeps the tween alive for pausing, reversing and Goto.
        _tween = DOTween.To(SetWaterLevel, MinimumLevel, 1, 0.5f).SetSpeedBased().SetEase(Ease.Linear).SetAutoKill(false).OnComplete(OnBathFull).OnRewind(OnBathEmpty);
        // Rewinding holds the water at MinimumLevel until FillBath plays the tween.
        _tween.Rewind();
        _particlesColorHandler = GetComponent<ParticlesColorHandler>();
        _dragger.OnDragStart += OnDragStartHandler;
        _dragger.OnDragStop += OnDragStopHandler;
        GetComponent<InteractiveFurniture>().OnInteractionStart += OnInteractStartHandler;
        GetComponent<InteractiveFurniture>().OnInteractionFinish += OnInteractionFinishHandler;
        GetComponent<GridObject>().OnDestroyEvent += OnDestroyEventHandler;

        IsEmpty = true;
        _full = false;
        _soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        _soundPlayer.Initialize();

        _animalsInBath = new List<AnimalOnGrid>();
    }

    public void LoadBathLevel(float level)
    {
        // Levels at or below MinimumLevel count as empty. A level of 0.82 is above it and seeks
        // the tween to (0.82 - 0.32) / 0.5 = 1 second.
        IsEmpty = level <= MinimumLevel;
        if (!IsEmpty)
        {
            _bubbles.SetBubblesEnabled(true);
            // Goto takes a time: the level rises linearly at 0.5 a second from MinimumLevel.
            _tween.Goto((level - MinimumLevel) / 0.5f);
            // Goto calls no OnComplete: a bath loaded full is marked full, so a tap drains it.
            _full = level >= 1f;
        }
        else
        {
            _bubbles.SetBubblesEnabled(false);
            
        }
    }

    public override void Trigger()
    {
        // While draining, taps are ignored until OnBathEmpty clears _emptyingBath.
        if (!_emptyingBath)
        {
            if (!_full)
            {
                if (_tween.IsPlaying())
                {
                    StopFillBath();
                }
                else
                {
                    FillBath();
                }
            }
            else
            {
                EmptyBath();
            }
        }
    }

    private void FillBath()
    {
        ChangeAnimalsInBathState(AnimalInBathStates.HavingShower);
        Water.gameObject.SetActive(true);
        _bubbles.SetBubblesEnabled(true);
        IsEmpty = false;
        _tween.Play();
        _effect = HouseController.Instance.EffectManager.PlayPoolingEffect(EffectsType.SinkWater, WaterSource.position, Quaternion.Euler(Vector3.zero), 0, WaterSource);
        _particlesColorHandler.OnPlayParticlesAtPosition(WaterSource);

        _soundPlayer.Play("SO_F@BathFill");
    }

    private void StopFillBath()
    {
        HouseController.Instance.EffectManager.StopPoolingEffect(_effect);
        _particlesColorHandler.OnStopParticles();
        _tween.Pause();
        _soundPlayer.Stop("SO_F@BathFill", 0.2f);
    }

    private void EmptyBath()
    {
        // Runs the same tween in reverse at the same speed. Reaching the start while playing
        // backwards fires OnRewind, which runs OnBathEmpty.
        _tween.PlayBackwards();
        _emptyingBath = true;
        _soundPlayer.Play("SO_F@BathWaterDrain");
    }

    /// <summary>
    /// Stops the tap effect and marks the bath full, so the next Trigger drains it. IsEmpty stays
    /// false.
    /// </summary>
    private void OnBathFull()
    {
        HouseController.Instance.EffectManager.StopPoolingEffect(_effect);
        _full = true;
        _soundPlayer.Stop("SO_F@BathFill", 0.1f);
    }

    private void OnBathEmpty()
    {
        _emptyingBath = false;
        _full = false;
        IsEmpty = true;
        // PlayForward followed by Pause turns the tween's direction back to forward without
        // letting it run, so the next FillBath fills instead of draining.
        _tween.PlayForward();
        _tween.Pause();
        Water.gameObject.SetActive(false);
        _bubbles.SetBubblesEnabled(false);
        ChangeAnimalsInBathState(AnimalInBathStates.Idle);
    }

    private void ChangeAnimalsInBathState(AnimalInBathStates bathState)
    {
        if (_animalsInBath.Count > 0)
        {
            for (int i = 0; i < _animalsInBath.Count; i++)
            {
                if (bathState == AnimalInBathStates.Idle)
                {
                    _animalsInBath[i].GetAnimal().TryStopHavingShowerAnimation();
                }
                else if (bathState == AnimalInBathStates.HavingShower)
                {
                    GridObject gridObject = GetComponent<GridObject>();
                    _animalsInBath[i].GetAnimal().TryPlayHavingShowerAnimation();
                }
            }
        }
    }

    /// <summary>
    /// Tween setter. The level drives height directly and width and depth at 1.1 times, so level 1
    /// gives a scale of (1.1, 1, 1.1).
    /// </summary>
    private void SetWaterLevel(float level)
    {
        BathLevel = level;
        float x = level * 1.1f;
        float z = level * 1.1f;
        Water.localScale = new Vector3(x, level, z);
    }

    private void OnDestroy()
    {
        _tween.Kill();
    }

    private void OnDragStartHandler()
    {
        Water.gameObject.SetActive(false);
        _bubbles.SetBubblesEnabled(false);
    }

    private void OnDragStopHandler()
    {
        // The water object is re-shown even for an empty bath; bubbles come back only when the
        // bath is not empty.
        Water.gameObject.SetActive(true);
        if (!IsEmpty)
        {
            _bubbles.SetBubblesEnabled(true);
        }
    }

    private void OnDestroyEventHandler(GridObject go)
    {
        _bubbles.SetBubblesEnabled(false);
    }

    private void OnInteractStartHandler(AnimalOnGrid animal)
    {
        // The animal is added before its animation is set, so later fills and drains also update
        // it.
        _animalsInBath.Add(animal);
        if(!IsEmpty)
        {
            animal.GetAnimal().TryPlayHavingShowerAnimation();
        }
        else
        {
            animal.GetAnimal().TryStopHavingShowerAnimation();
        }
    }
    
    private void OnInteractionFinishHandler(AnimalOnGrid animal)
    {
        _animalsInBath.Remove(animal);
    }
}

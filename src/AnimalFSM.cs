using System;
using UnityEngine;

/// <summary>
/// State machine of an animal, serialized inline in Animal and driven by it (Update, FixedUpdate,
/// OnEnable, OnDisable). It owns the animations manager that the states play their animations
/// through. Nothing runs before Init, because the animations manager is only set up there.
/// </summary>
[Serializable]
public class AnimalFSM
{
    [SerializeField]
    private AnimalAnimationsManager animationsManager = new AnimalAnimationsManager();

    private AnimalState _currentState;
    private bool _initialized;

    public AnimalAnimationsManager AnimationsManager
    {
        get { return animationsManager; }
    }

    public void Init()
    {
        animationsManager.Init();
        _initialized = true;
    }

    public FSM.State GetCurrentState()
    {
        return _currentState;
    }

    /// <summary>
    /// Exits the current state, then hands the new one its animal and animations before entering
    /// it. The caller (Animal.ChangeState) has already filtered out same-type changes.
    /// </summary>
    public void ChangeState(AnimalState state, Animal animal)
    {
        if (_currentState != null)
        {
            _currentState.Exit();
        }

        _currentState = state;

        if (_currentState != null)
        {
            _currentState.SetOwner(animal, animationsManager);
            _currentState.Enter();
        }
    }

    public void Update()
    {
        if (!_initialized)
        {
            return;
        }

        animationsManager.Update();

        if (_currentState != null)
        {
            _currentState.Execute();
        }
    }

    public void FixedUpdate()
    {
        if (_initialized && _currentState != null)
        {
            _currentState.FixedExecute();
        }
    }

    /// <summary>
    /// Snaps the animators back to the states shown before the animal was disabled.
    /// </summary>
    public void OnEnable()
    {
        if (_initialized)
        {
            animationsManager.OnEnable();
        }
    }

    /// <summary>
    /// The current state is kept as it is while the animal is disabled (a pending action animation
    /// still hands back to the state's own animation when it ends); OnEnable restores the
    /// animators.
    /// </summary>
    public void OnDisable()
    {
    }
}

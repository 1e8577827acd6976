using UnityEngine;

/// <summary>
/// A finite state machine component: one current state, which gets Execute every frame.
/// </summary>
public class FSM : MonoBehaviour
{
    /// <summary>
    /// A state of an FSM: Enter when it becomes current, Execute each frame, Exit when replaced.
    /// </summary>
    public abstract class State
    {
        public virtual void Enter()
        {
        }

        public virtual void Execute()
        {
        }

        public virtual void Exit()
        {
        }
    }

    private State _currentState;

    public State GetCurrentState()
    {
        return _currentState;
    }

    /// <summary>
    /// Exits the current state, then makes the new one current and enters it.
    /// </summary>
    public void ChangeState(State state)
    {
        if (_currentState != null)
        {
            _currentState.Exit();
        }
        _currentState = state;
        if (_currentState != null)
        {
            _currentState.Enter();
        }
    }

    protected void Update()
    {
        if (_currentState != null)
        {
            _currentState.Execute();
        }
    }
}

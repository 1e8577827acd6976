using System;
using UnityEngine;

/// <summary>
/// A step of a scene's flow (look at the house, scan, confirm, spell...). The owner calls Init
/// once, then StartAction; the action ends itself with ActionEnd, which raises actionEndEvent, or
/// the owner stops it with InterruptAction or DeInit. Subclasses put their work in the
/// ...Implementation hooks.
/// </summary>
public abstract class TAction : MonoBehaviour
{
    private bool _running;

    /// <summary>
    /// Raised after the action has ended (its ActionEndImplementation has run).
    /// </summary>
    public event Action actionEndEvent;

    public bool IsRunning
    {
        get { return _running; }
    }

    public void Init()
    {
        InitImplementation();
    }

    public void StartAction()
    {
        _running = true;
        StartActionImplementation();
    }

    /// <summary>
    /// Stops a running action: its interrupt hook runs, then it ends as usual.
    /// </summary>
    public void InterruptAction()
    {
        if (!_running)
        {
            return;
        }
        InterruptActionImplementation();
        ActionEnd();
    }

    /// <summary>
    /// Interrupts the action if it runs, then undoes Init.
    /// </summary>
    public void DeInit()
    {
        InterruptAction();
        DeInitImplementation();
    }

    /// <summary>
    /// Ends a running action once; later calls until the next start are ignored.
    /// </summary>
    protected void ActionEnd()
    {
        if (!_running)
        {
            return;
        }
        _running = false;
        ActionEndImplementation();
        if (actionEndEvent != null)
        {
            actionEndEvent();
        }
    }

    protected virtual void InitImplementation()
    {
    }

    protected virtual void StartActionImplementation()
    {
    }

    protected virtual void ActionEndImplementation()
    {
    }

    protected virtual void InterruptActionImplementation()
    {
    }

    protected virtual void DeInitImplementation()
    {
    }
}

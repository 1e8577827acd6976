/*
 * Base for furniture with an open or closed state. Trigger flips Opened and calls the subclass's
 * animated Open or Close unless Lock was called. UpdateState sets a given state with immediate
 * visuals. Both report the new state through OnTrigger.
 */
using UnityEngine;

public class ToggableFurniture : MonoBehaviour, IToggableFurniture, IInitializable
{
    public System.Action<bool> OnTrigger;
    public bool Opened { get; private set; }

    private bool locked = false;

    protected bool initialized;

    public void Initialize()
    {
        // InitializeInternal runs only on the first call, and Opened starts false.
        if (!initialized)
        {
            Opened = false;
            InitializeInternal();
            initialized = true;
        }
    }

    protected virtual void InitializeInternal()
    {

    }

    public void Lock()
    {
        locked = true;
    }

    public void Unlock()
    {
        locked = false;
    }

    public virtual void Trigger()
    {
        if (!locked)
        {
            if (!Opened)
            {
                Opened = true;
                Open();
            }
            else
            {
                Opened = false;
                Close();
            }

            if (OnTrigger != null)
            {
                OnTrigger(Opened);
            }
        }
    }

    // Doesn't start the animation by calling the Trigger() function
    //     because we don't know if the visuals are correctly setted up yet.
    public void UpdateState(bool open)
    {
        // Unlike Trigger, this ignores the locked flag.
        if (open)
        {
            Opened = true;
            Open(true);
        }
        else
        {
            Opened = false;
            Close(true);
        }

        if (OnTrigger != null)
        {
            OnTrigger(open);
        }
    }

    protected virtual void Open(bool immediatly = false)
    {

    }

    protected virtual void Close(bool immediatly = false)
    {

    }
}

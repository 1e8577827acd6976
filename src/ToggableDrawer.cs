/*
 * Controls a two-drawer furniture piece that cycles through three states: closed, top drawer open
 * and bottom drawer open. Each Trigger advances the state, wrapping from the last back to Closed.
 * It then activates only the open drawer's shelf and plays the matching clip and sound. LoadState
 * applies a saved state by jumping the clip straight to its end. InitializeInternal sets Closed
 * and prepares the sound player before use.
 */
using System;
using UnityEngine;
using ZenvoRix;

public class ToggableDrawer : ToggableFurniture
{
    public enum DrawerState
    {
        Closed,
        FirstOpen,
        SecondOpen
    }
    [SerializeField] private Animation anim;
    [SerializeField] private Shelve topShelve;
    [SerializeField] private Shelve bottomShelve;

    [SerializeField] private string m_openSound;
    [SerializeField] private string m_closeSound;
    private HouseObjectSoundPlayer m_soundPlayer;

    private DrawerState currentState;

    public DrawerState CurrentState
    {
        get
        {
            return currentState;
        }

        private set
        {
            currentState = value;
        }
    }

    protected override void InitializeInternal()
    {
        base.InitializeInternal();
        CurrentState = DrawerState.Closed;
        m_soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        m_soundPlayer.Initialize();
    }

    public void LoadState(DrawerState drawerState)
    {
        // The state is stored before it is applied, so a later Trigger advances from the loaded
        // state. The open and close methods also play their sound during a load.
        CurrentState = drawerState;
        switch (drawerState)
        {
            case DrawerState.Closed:
                CloseDrawer(true);
                break;
            case DrawerState.FirstOpen:
                OpenFirstDrawer(true);
                break;
            case DrawerState.SecondOpen:
                OpenSecondDrawer(true);
                break;
        }
    }

    public override void Trigger()
    {
        UpdateState();
        if (CurrentState == DrawerState.Closed)
        {
            CloseDrawer();
        }
        else if (CurrentState == DrawerState.FirstOpen)
        {
            OpenFirstDrawer();
        }
        else if (CurrentState == DrawerState.SecondOpen)
        {
            OpenSecondDrawer();
        }
    }

    private void CloseDrawer(bool directly = false)
    {
        topShelve.Deactivate();
        bottomShelve.Deactivate();
        PlayAnimation("Bottom Drawer Close", directly);
        m_soundPlayer.Play(m_closeSound);
    }

    private void OpenFirstDrawer(bool directly = false)
    {
        topShelve.Activate();
        bottomShelve.Deactivate();
        PlayAnimation("Top Drawer Open", directly);
        m_soundPlayer.Play(m_openSound);
    }

    private void OpenSecondDrawer(bool directly = false)
    {
        topShelve.Deactivate();
        bottomShelve.Activate();
        m_soundPlayer.Play(m_openSound);
        // On a normal trigger the top clip plays its close and the bottom open clip cross-fades
        // in. On load, the bottom clip jumps straight to its end.
        if (!directly)
        {

            PlayAnimation("Top Drawer Close");
            anim.CrossFade("Bottom Drawer Open");
        }
        else
        {
            PlayAnimation("Bottom Drawer Open", true);
        }
    }

    private void PlayAnimation(string clipName, bool directlyToEnd = false)
    {
        if (directlyToEnd)
        {
            SetAnimationToEnd(clipName);
        }
        else
        {
            anim.Play(clipName);
        }
    }
  
    private void SetAnimationToEnd(string clipName)
    {
        // Makes the named clip the default and has AnimationHelper place it at 1f, its end, then
        // plays it so the final pose appears at once.
        anim.clip = anim[clipName].clip;
        AnimationHelper.SetToPercentageAndPlay(anim, 1f);
        anim.Play();
    }

    private void UpdateState()
    {
        // Example: SecondOpen (2) + 1 = 3, which is past the last index 2 of the three values, so
        // the state wraps to Closed (0).
        int index = (int)CurrentState + 1;
        if(index > Enum.GetValues(typeof(DrawerState)).Length - 1)
        {
            //If state is bigger than last value, go back to first
            index = 0;
        }

        CurrentState = (DrawerState) index;
    }
}

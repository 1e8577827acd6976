/*
 * Reacts when a small object is placed on or taken off its child shelf by lighting or putting out
 * one of its StoveFire children, adding or stopping smoke on the object and playing stove sounds.
 * Anchors 0 and 1 use fire 0 with a boil sound. Every other anchor uses fire 1 with a sizzle
 * sound. In both cases that sound starts one second after the stove-on sound.
 */
using UnityEngine;

public class FryingPanInteraction : MonoBehaviour, IShelveListener, IInitializable
{
    [SerializeField]
    private HouseObjectSoundPlayer m_soundPlayer;

    private StoveFire[] stoveFires;

    public void Initialize()
    {
        GetComponentInChildren<Shelve>().SetListener(this);
        stoveFires = GetComponentsInChildren<StoveFire>();
        m_soundPlayer.Initialize();
    }

    public void DoOnShelveReceive(SmallObject so, int anchorID)
    {
        if (anchorID == 0 || anchorID == 1)
        {
            ActivateFire(0, so);
            m_soundPlayer.Play("SO_F@StoveOn");
            Invoke("PlayBoilSound", 1f);
        }
        else
        {
            ActivateFire(1, so);
            m_soundPlayer.Play("SO_F@StoveOn");
            Invoke("PlaySizzleSound", 1f);
        }
    }

    public void DoOnShelveDetach(SmallObject so, int anchorID)
    {
        if (anchorID == 0 || anchorID == 1)
        {
            DeactivateFire(0, so);
            m_soundPlayer.Stop("SO_F@StoveOn", 0.2f);
            m_soundPlayer.Stop("SO_F@StoveBoil", 0.2f);
            // Cancelling the pending Invoke keeps the boil sound from starting when the object is
            // taken off within that second.
            CancelInvoke("PlayBoilSound");
        }
        else
        {
            DeactivateFire(1, so);
            m_soundPlayer.Stop("SO_F@StoveOn", 0.2f);
            m_soundPlayer.Stop("SO_F@StoveSizzle", 0.2f);
            CancelInvoke("PlaySizzleSound");
        }
    }

    private void ActivateFire(int fireId, SmallObject so)
    {
        StoveFire fire = GetFire(fireId);
        fire.PlayFire();

        SOSmoke.AddSmokeTo(so);
    }

    private void DeactivateFire(int fireId, SmallObject so)
    {
        StoveFire fire = GetFire(fireId);
        fire.StopFire();

        so.GetComponent<SOSmoke>().StopSmoke(5f);
    }

    /// <summary>
    /// Returns null when no child StoveFire has the id, and callers use the result directly, so
    /// fires with ids 0 and 1 must exist.
    /// </summary>
    private StoveFire GetFire(int id)
    {
        StoveFire fire = null;
        for (int i = 0; i < stoveFires.Length; ++i)
        {
            if (stoveFires[i].Id == id)
            {
                fire = stoveFires[i];
                break;
            }
        }
        return fire;
    }

    private void PlayBoilSound()
    {
        m_soundPlayer.Play("SO_F@StoveBoil");
    }

    private void PlaySizzleSound()
    {
        m_soundPlayer.Play("SO_F@StoveSizzle");
    }
}

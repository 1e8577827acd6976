/*
 * Cooks food placed on its child shelf. The shelf only remembers the object. When the parent
 * furniture finishes its "Close" animation with food inside, CookFood plays the stove effect and
 * schedules UnlockStove after cookingTime seconds. UnlockStove unlocks and triggers the furniture
 * and hides the effect. If food is still there, it plays the ready sound and adds smoke, which is
 * stopped when the object is removed.
 */
using UnityEngine;

public class StoveInteraction : MonoBehaviour, IShelveListener, IInitializable
{
    [SerializeField]
    private UnityEngine.ParticleSystem stoveFX;
    [SerializeField]
    private AnimatorEventReciever animatorEventReciever;
    [SerializeField]
    private HouseObjectSoundPlayer m_soundPlayer;

    private const float cookingTime = 3f;

    private SmallObject currentSO;
    private SOSmoke currentSmoke;
    private ToggableOpenClose stoveFurniture;

    public void Initialize()
    {
        GetComponentInChildren<Shelve>().SetListener(this);

        stoveFurniture = GetComponentInParent<ToggableOpenClose>();
        animatorEventReciever.OnAnimationFinished += OnAnimationFinishedHandler;
        m_soundPlayer.Initialize();
    }

    private void OnAnimationFinishedHandler(string animationId)
    {
        if (animationId == "Close" && currentSO != null)
        {
            CookFood();
        }
    }

    public void DoOnShelveReceive(SmallObject so, int anchorId)
    {
        currentSO = so;
    }

    public void DoOnShelveDetach(SmallObject so, int anchorId)
    {

        if (currentSmoke != null)
        {
            currentSmoke.StopSmoke(5f);
            // Cleared so a later detach or cook does not act on smoke that was already stopped.
            currentSmoke = null;
        }
        currentSO = null;
    }

    private void CookFood()
    {
        stoveFurniture.Lock();
        stoveFurniture.Trigger();
        stoveFX.Play();
        // The effect is shown at scale one here and hidden at scale zero in UnlockStove, alongside
        // Play and Stop.
        stoveFX.transform.localScale = Vector3.one;
        Invoke("UnlockStove", cookingTime);
    }

    private void UnlockStove()
    {
        stoveFurniture.Unlock();
        stoveFurniture.Trigger();

        stoveFX.Stop();
        stoveFX.transform.localScale = Vector3.zero;
        // If the food was taken out during cooking, the door still reopens but no ready sound or
        // smoke plays.
        if (currentSO != null)
        {
            m_soundPlayer.Play("SO_F@OvenReady");
            currentSmoke = SOSmoke.AddSmokeTo(currentSO);
        }
    }
}

/*
 * Listens to its child shelf and makes coffee. When a drinkable object is placed, it locks the
 * object's drag and colliders, shakes the machine, and fills the object with coffee as the shake
 * starts. After 1.5 seconds it adds smoke and unlocks the object. Initialize must run first, so
 * that the Shelve reports to this component and the sound player is ready.
 */
using UnityEngine;
using DG.Tweening;

public class CoffeeMachine : MonoBehaviour, IShelveListener, IInitializable, IElementInRoom
{

    private DrinkableSmallObject currentContainer;
    private GridObject gridObjectHolder;
    [SerializeField] private HouseObjectSoundPlayer soundPlayer;
    public void Initialize()
    {
        GetComponentInChildren<Shelve>().SetListener(this);
        soundPlayer.Initialize();
    }

    public void DoOnShelveReceive(SmallObject so, int anchorId)
    {
        // Any SmallObject that is not a DrinkableSmallObject throws an InvalidCastException at
        // this cast.
        currentContainer = (DrinkableSmallObject) so;
        currentContainer.DisableDrag();
        currentContainer.CollidersLocked = true;

        PourCoffee();
    }
    public void DoOnShelveDetach(SmallObject so, int anchorId)
    {
        SOSmoke smoke = so.GetComponent<SOSmoke>();
        if (smoke != null)
        {
            smoke.StopSmoke(5f);
        }
    }

    private void PourCoffee()
    {
        // Timeline from the receive: sound at 0.4 s, shake and fill at 0.8 s, unlock at 1.5 s. The
        // unlock comes before the 1-second shake ends at 1.8 s.
        transform.DOShakePosition(1, 0.01f, 30).SetDelay(0.8f).OnStart(FillContainer);
        Invoke("CoffeePoured", 1.5f);
        Invoke("PlayCoffeePouringSound", 0.4f);
    }

    private void FillContainer()
    {
        currentContainer.LiquidContainer.FillContainer(LiquidType.Coffee);
    }

    private void PlayCoffeePouringSound()
    {
        soundPlayer.Play("SO_F@CoffeeMachine");
    }

    private void CoffeePoured()
    {
        SOSmoke.AddSmokeTo(currentContainer);
        currentContainer.CollidersLocked = false;
        currentContainer.EnableDrag();
    }
    private void OnDestroy()
    {
        transform.DOKill();
    }

    public void UpdateLightValue(Color color)
    {
    }

    public RoomController GetCurrentRoom()
    {
        return soundPlayer.GetComponent<GridObject>().GetCurrentRoom();
    }
}

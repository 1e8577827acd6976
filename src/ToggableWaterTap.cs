/*
 * Tap furniture: opening turns the water on with an animation, a pooled water effect, particles
 * from ParticlesColorHandler and a sound, and closing turns them off. As shelve listener it
 * remembers the drinkable container under it. A non-Juice container is filled when the tap turns
 * on, or filled and cleaned when it arrives while the water runs. Before the object is destroyed,
 * any water effect is stopped.
 */
using UnityEngine;

public class ToggableWaterTap : ToggableFurniture, IShelveListener
{
    [SerializeField]
    private Transform particlePosition;
    
    private PoolingEffectPair effectPair;
    private DrinkableSmallObject currentContainer;
    private GridObject gridObjectHolder;
    private bool isUsing;
    private ParticlesColorHandler particlesColorHandler;

    private HouseObjectSoundPlayer m_soundPlayer;
    
    [SerializeField] 
    private Animation anim;
    /// <summary>
    /// Registers with the child Shelve, initializes the sound player used by TurnOn and TurnOff,
    /// and subscribes to the grid object's pre-destroy event.
    /// </summary>
    protected override void InitializeInternal()
    {
        base.InitializeInternal();
        
        GetComponentInChildren<Shelve>().SetListener(this);

        particlesColorHandler = GetComponent<ParticlesColorHandler>();
        m_soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        m_soundPlayer.Initialize();
        GetComponent<GridObject>().OnDeleteBeforeDestroy += OnDeleteBeforeDestroyHandler;
    }

    /// <summary>
    /// The immediatly flag is ignored; every Open call runs TurnOn.
    /// </summary>
    protected override void Open(bool immediatly = false)
    {
        TurnOn();
    }
    


    protected override void Close(bool immediatly = false)
    {
        TurnOff();
    }

    private void TurnOn()
    {
        isUsing = true;
        anim.Play("WaterTapOpen");
        // The handle is kept so TurnOff and the pre-destroy handler can stop this effect.
        effectPair = HouseController.Instance.EffectManager.PlayPoolingEffect(EffectsType.SinkWater, particlePosition.position, particlePosition.rotation,0,particlePosition);

        
        particlesColorHandler.OnPlayParticlesAtPosition(particlePosition);
        // A container already under the tap is filled, but unlike DoOnShelveReceive it is not
        // cleaned here; a Juice container is skipped as there.
        if (currentContainer != null && currentContainer.SmallObjectType != SmallObjectType.Juice) GetWater();
        m_soundPlayer.Play("SO_F@SinkWateron");
    }
    
    private void TurnOff()
    {
        isUsing = false;
        anim.Play("WaterTapClose");
        particlesColorHandler.OnStopParticles();
        HouseController.Instance.EffectManager.StopPoolingEffect(effectPair);

        m_soundPlayer.Stop("SO_F@SinkWateron");
    }

    private void OnDeleteBeforeDestroyHandler(GridObject gridObject)
    {
        if (effectPair != null)
        {
            HouseController.Instance.EffectManager.StopPoolingEffect(effectPair);
        }
    }

    
    public void DoOnShelveReceive(SmallObject so, int anchorId)
    {
        // Only drinkable objects are tracked; a Juice container is remembered but never filled or
        // cleaned here.
        if (so is DrinkableSmallObject)
        {
            currentContainer = (DrinkableSmallObject)so;
            if (isUsing && currentContainer.SmallObjectType != SmallObjectType.Juice)
            {
                GetWater();
                CleanSo(so);
            }
        }
        

    }

    public void DoOnShelveDetach(SmallObject so, int anchorId)
    {
        // Clears the container whichever object detached.
        currentContainer = null;
    }

    private void GetWater()
    {
        FillContainer();
    }

    private void CleanSo(SmallObject so)
    {
        var cleanable = (ICleanable)so.GetComponent<ICleanable>();
        // An object without an ICleanable component is filled but not cleaned.
        if (cleanable != null) cleanable.Clean(false);
    }

    private void FillContainer()
    {
        currentContainer.LiquidContainer.FillContainer(LiquidType.Water);
    }
}

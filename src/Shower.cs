/*
 * Plays a pooled water effect, a particle color handler and a looping sound while at least one
 * animal interacts with the shower. It counts animals so the effect starts with the first to
 * arrive and stops when the count returns to zero. Each arriving animal drops its small objects
 * and loses its clothing. The effect handle is kept so it can also be stopped when the grid object
 * is deleted.
 */
using UnityEngine;

public class Shower : MonoBehaviour
{
	[SerializeField]
    private Transform particlePosition;
    private PoolingEffectPair effectPair;
    private ParticlesColorHandler particlesColorHandler;

    private HouseObjectSoundPlayer m_soundPlayer;

    private int numberOfAnimal = 0;

    private void Awake()
    {
        GetComponent<InteractiveFurniture>().OnInteractionStart += OnInteractionStartHandler;
        GetComponent<InteractiveFurniture>().OnInteractionFinish += OnInteractionFinishHandler;

        particlesColorHandler = GetComponent<ParticlesColorHandler>();

        m_soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        m_soundPlayer.Initialize();

        GetComponent<GridObject>().OnDeleteBeforeDestroy += OnDestroyBeforeDestroyHandler;
    }

    private void OnInteractionStartHandler(AnimalOnGrid animal)
    {
        // Only the first animal starts the effect; a second one arrives at a count of 1 and skips
        // this.
        if (numberOfAnimal == 0)
        {
            ParticlePlay();
        }
        Animal _animal = animal.GetComponent<Animal>();
        _animal.DropSmallObjects();
        _animal.RemoveClothe();
        numberOfAnimal++;
    }

    private void OnInteractionFinishHandler(AnimalOnGrid animal)
    {
        // For example, with two animals in, the first to leave brings the count to 1 and the water
        // keeps running; the second brings it to 0 and stops it.
        numberOfAnimal--;
        if (numberOfAnimal == 0)
        {
            ParticleStop();
        }
    }

    void OnDestroy()
    {
        GetComponent<InteractiveFurniture>().OnInteractionStart -= OnInteractionStartHandler;
        GetComponent<InteractiveFurniture>().OnInteractionFinish -= OnInteractionFinishHandler;
    }

    private void ParticlePlay()
    {
        effectPair = HouseController.Instance.EffectManager.PlayPoolingEffect(EffectsType.ShowerWater, particlePosition.position, particlePosition.rotation, 0f, particlePosition);
        particlesColorHandler.OnPlayParticlesAtPosition(particlePosition);

        m_soundPlayer.Play("SO_F@ShowerOn");
    }

    private void ParticleStop()
    {
        HouseController.Instance.EffectManager.StopPoolingEffect(effectPair);
        particlesColorHandler.OnStopParticles();

        m_soundPlayer.Stop("SO_F@ShowerOn");
    }

    private void OnDestroyBeforeDestroyHandler(GridObject gridObject)
    {
        // Null only when the shower has never started its effect.
        if (effectPair != null)
        {
            HouseController.Instance.EffectManager.StopPoolingEffect(effectPair);
        }          
    }
}

/*
 * Plays the flush sound five seconds after an animal starts using the toilet with the lid open,
 * but only if the animal is still on it then. A new interaction start cancels and reschedules any
 * pending flush. Stopping the sound before playing it restarts it from the beginning.
 */
using UnityEngine;

public class Toilet : MonoBehaviour
{
    private ToggableOpenClose toggableOpenClose;
    private HouseObjectSoundPlayer m_soundPlayer;
    private bool m_isAnimalOn;

    void Awake()
    {
        GetComponent<InteractiveFurniture>().OnInteractionStart += OnInteractionStartHandler;
        GetComponent<InteractiveFurniture>().OnInteractionFinish += OnInteractionFinishHandler;

        toggableOpenClose = GetComponent<ToggableOpenClose>();
        m_soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        m_soundPlayer.Initialize();
    }

    private void OnInteractionStartHandler(AnimalOnGrid animal)
    {
        if (toggableOpenClose.Opened)
        {
            CancelInvoke("PlaySound");
            Invoke("PlaySound", 5f);
        }
        m_isAnimalOn = true;
    }

    private void OnInteractionFinishHandler(AnimalOnGrid animal)
    {
        m_isAnimalOn = false;
    }

    private void OnDestroy()
    {
        GetComponent<InteractiveFurniture>().OnInteractionStart -= OnInteractionStartHandler;
        GetComponent<InteractiveFurniture>().OnInteractionFinish -= OnInteractionFinishHandler;
    }

    private void PlaySound()
    {
        if (m_isAnimalOn)
        {
            m_soundPlayer.Stop("SO_F@Toiletflush", 0.2f);
            m_soundPlayer.Play("SO_F@Toiletflush");
        }
    }
}

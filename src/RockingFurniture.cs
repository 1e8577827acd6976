/*
 * Switches an animal's click transferer on while it uses the furniture and off when it finishes,
 * by subscribing to the InteractiveFurniture events in Start.
 */
using UnityEngine;

public class RockingFurniture : MonoBehaviour
{
    void Start()
    {
        GetComponent<InteractiveFurniture>().OnInteractionStart += OnInteractionStartHandler;
        GetComponent<InteractiveFurniture>().OnInteractionFinish += OnInteractionFinishHandler;
    }

    private void OnInteractionStartHandler(AnimalOnGrid animal)
    {
        animal.ActivateClickTransferer();
    }

    private void OnInteractionFinishHandler(AnimalOnGrid animal)
    {
        animal.DeactivateClickTransferer();
    }

    /// <summary>
    /// Detaches the same handlers added in Start, so the furniture's events no longer point at this
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        GetComponent<InteractiveFurniture>().OnInteractionStart -= OnInteractionStartHandler;
        GetComponent<InteractiveFurniture>().OnInteractionFinish -= OnInteractionFinishHandler;
    }
}

/*
 * Runs one wave of child trucks and raises OnAllTrucksArrivedEvent when every visible truck has
 * arrived. Init must run before TriggerAnimation. Each wave resets the counter, randomly chooses
 * visible trucks and subscribes only those, then starts all trucks.
 */
using UnityEngine;
using System;

public class TrucksSpawner : MonoBehaviour
{
    public Action<TrucksSpawner> OnAllTrucksArrivedEvent;

    [SerializeField] private float distanceToRun = 0;

    private TruckMovementAnimation[] truckAnimations;
    private int numVisibleTrucks;
    private int trucksAtDestinationCounter=0;

    #region PUBLIC METHODS
    public void Init()
    {
        truckAnimations = GetComponentsInChildren<TruckMovementAnimation>();

        for (int i = 0; i < truckAnimations.Length; ++i)
        {
            truckAnimations[i].Init();
        }
    }
    public void TriggerAnimation()
    {
        // Starts the wave after a whole-second delay of 0 to 4 seconds.
        Invoke("DoTriggerAnimation", UnityEngine.Random.Range(0, 5));
    }
    #endregion


    #region PRIVATE METHODS
    private void DoTriggerAnimation()
    {
        trucksAtDestinationCounter = 0;

        SetUpTrucks();

        for (int i=0; i< truckAnimations.Length; ++i)
        {
            truckAnimations[i].StartAnimation(distanceToRun);
        }
    }

    void SetUpTrucks()
    {
        numVisibleTrucks = 0;

        for (int i = 0; i < truckAnimations.Length; ++i)
        {
            //check if last element and numVisibleTrucks  equal 0: Truck always visible in that case
            bool beVisible = (UnityEngine.Random.Range(0, 10) > 5 || (i==truckAnimations.Length-1 && numVisibleTrucks==0));
            truckAnimations[i].SetVisible(beVisible);
            // Unsubscribing first stops subscriptions from stacking across waves and detaches
            // trucks that are now hidden.
            truckAnimations[i].OnReachDestination -= OnReachDestinationHandler;
            if (beVisible)
            {
                numVisibleTrucks++;
                truckAnimations[i].OnReachDestination += OnReachDestinationHandler;
            }
        }
    }

    void OnReachDestinationHandler()
    {
        trucksAtDestinationCounter++;
        // Equality fires the event once per wave, because the counter is reset only when the next
        // wave starts.
        if(trucksAtDestinationCounter == numVisibleTrucks)
        {
            OnAllTrucksArrived();
        }
    }

    void OnAllTrucksArrived()
    {
        if(OnAllTrucksArrivedEvent !=null)
        {
            OnAllTrucksArrivedEvent(this);
        }
    }
    #endregion
}

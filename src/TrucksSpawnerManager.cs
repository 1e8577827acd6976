/*
 * Alternates two truck spawners forever. It randomly picks which spawner goes first, and whenever
 * one finishes it triggers the other.
 */
using UnityEngine;

public class TrucksSpawnerManager : MonoBehaviour
{    
    [SerializeField] private TrucksSpawner spawnerA;
    [SerializeField] private TrucksSpawner spawnerB;

    void Awake()
    {
        spawnerA.Init();
        spawnerB.Init();

        int rand = UnityEngine.Random.Range(0, 10);
        // rand > 5 holds 4 times in 10, so spawnerA starts first less often than spawnerB.
        TrucksSpawner spawner1 = rand > 5 ? spawnerA : spawnerB;
        TrucksSpawner spawner2 = rand > 5 ? spawnerB : spawnerA;

        spawner2.OnAllTrucksArrivedEvent += OnAllTrucksArrivedHandler;
        spawner1.OnAllTrucksArrivedEvent += OnAllTrucksArrivedHandler;

        spawner1.TriggerAnimation();
    }

    void OnAllTrucksArrivedHandler(TrucksSpawner spawnerArrived)
    {
        // Any spawner other than spawnerA counts as B, so A arriving triggers B and B arriving
        // triggers A.
        TrucksSpawner spawnerToTrigger = spawnerArrived == spawnerA ? spawnerB : spawnerA;
        spawnerToTrigger.TriggerAnimation();
    }
}

/*
 * Drives a background truck back and forth forever: a linear 60-unit tween in one direction, a
 * random pause, then the same trip back.
 */
using UnityEngine;
using DG.Tweening;

public class TruckBackgroundAnimation : MonoBehaviour
{
    [SerializeField] private float time = 10f;
    [SerializeField] private int minTimeSpawn = 2;
    [SerializeField] private int maxTimeSpawn = 10;

    private void Start()
    {
        GoRight();
    }

    private void GoRight()
    {
        // Rotating to 90° first makes transform.forward point along +x, so the move goes 60 units
        // right; GoLeft faces -x and moves the same 60 back.
        transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        Vector3 targetPosition = transform.position + transform.forward * 60;
        transform.DOMove(targetPosition, time).SetEase(Ease.Linear).OnComplete(WaitToGoLeft);
    }

    private void GoLeft()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
        Vector3 targetPosition = transform.position + transform.forward * 60;
        transform.DOMove(targetPosition, time).SetEase(Ease.Linear).OnComplete(WaitToGoRight);
    }

    private void WaitToGoRight()
    {
        // The int overload excludes the maximum, so with the defaults the pause is 2 to 9 seconds.
        Invoke("GoRight", Random.Range(minTimeSpawn, maxTimeSpawn));
    }

    private void WaitToGoLeft()
    {
        Invoke("GoLeft", Random.Range(minTimeSpawn, maxTimeSpawn));
    }
}

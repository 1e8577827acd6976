/*
 * Animates a fan with the furniture's open and close. Opening spins up the blade and swings the
 * head; closing spins the blade down to rest. Two coroutine objects are created once, and each
 * toggle starts one and stops the other. Because they are resumed rather than rebuilt, their local
 * time and loop position carry over between toggles. Unless the toggle is immediate, it also wakes
 * the current room's small objects at 0.5 and 0.8 seconds.
 */
using System.Collections;
using UnityEngine;

public class ToggableFan : ToggableFurniture
{
    [SerializeField] private Transform rotatingPart;
    [SerializeField] private Transform pivotingPart;
    private float rotationSpeed;
    private const float rotationMaxSpeed = 1000f;
    /// <summary>
    /// Acceleration equals the maximum speed per second, so spinning up from 0 to 1000 degrees a
    /// second takes about one second.
    /// </summary>
    private const float rotationAccelerationSpeed = rotationMaxSpeed;
    private float originalRotation;
    private const float pivotingSpeed = 1;
    private const float pivotingAmplitude = 15;

    private HouseObjectSoundPlayer m_soundPlayer;

    IEnumerator startCoroutine;
    IEnumerator stopCoroutine;

    protected override void InitializeInternal()
    {
        base.InitializeInternal();
        startCoroutine = StartFanCoroutine();
        stopCoroutine = StopFanCoroutine();
        originalRotation = pivotingPart.rotation.eulerAngles.x;
        m_soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        m_soundPlayer.Initialize();
    }

    protected override void Open(bool immediatly = false)
    {
        if (!immediatly)
        {
            Invoke("WakeUpSO", 0.5f);
            Invoke("WakeUpSO", 0.8f);
        }
        StartCoroutine(startCoroutine);
        StopCoroutine(stopCoroutine);
        m_soundPlayer.Play("SO_F@Fan");
    }

    protected override void Close(bool immediatly = false)
    {
        if (!immediatly)
        {
            Invoke("WakeUpSO", 0.5f);
            Invoke("WakeUpSO", 0.8f);
        }
        StartCoroutine(stopCoroutine);
        StopCoroutine(startCoroutine);
        m_soundPlayer.Stop("SO_F@Fan", 1f);
    }

    private void WakeUpSO()
    {
        if(HouseController.HouseInScene())
        {
            HouseController.Instance.CurrentRoom.WakeUpAllSmallObjects();
        }
    }

    IEnumerator StartFanCoroutine()
    {
        float time = 0;
        while (true)
        {
            time += Time.deltaTime;
            if (rotationSpeed < rotationMaxSpeed)
            {
                rotationSpeed += Time.deltaTime * rotationAccelerationSpeed;
            }
            rotatingPart.Rotate(new Vector3(0, 0, rotationSpeed) * Time.deltaTime, Space.Self);
            // The head tilts between originalRotation and 15 degrees below it. |sin(t)| repeats
            // every pi seconds, so one full swing takes about 3.14 s.
            pivotingPart.localRotation = Quaternion.Euler(originalRotation - Mathf.Abs(pivotingAmplitude * Mathf.Sin(pivotingSpeed * time)), 0, 0);
            yield return null;
        }
    }

    IEnumerator StopFanCoroutine()
    {
        while(true)
        {
            // The inner loop slows the blade to zero. The outer loop keeps the coroutine alive at
            // rest so it can be resumed later.
            while (rotationSpeed > 0)
            {
                rotatingPart.Rotate(new Vector3(0, 0, rotationSpeed) * Time.deltaTime, Space.Self);
                rotationSpeed -= Time.deltaTime * rotationAccelerationSpeed;
                yield return null;
            }
            rotationSpeed = 0;
            yield return null;
        }
    }
}

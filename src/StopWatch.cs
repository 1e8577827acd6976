using UnityEngine;

/// <summary>
/// Measures game time (Time.time) since it was made or last reset.
/// </summary>
public class StopWatch
{
    private float _startTime;

    public StopWatch()
    {
        Reset();
    }

    public void Reset()
    {
        _startTime = Time.time;
    }

    /// <summary>
    /// Seconds since the start.
    /// </summary>
    public float GetTime()
    {
        return Time.time - _startTime;
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine that does not belong to a scene object: it runs on a hidden runner that survives
/// scene loads, and can be stopped through this handle.
/// </summary>
public class Task
{
    private class TaskRunner : MonoBehaviour
    {
    }

    private static TaskRunner _runner;

    private readonly IEnumerator _routine;
    private bool _running;
    private bool _stopped;

    public Task(IEnumerator c, bool autoStart = true)
    {
        _routine = c;
        if (autoStart)
        {
            Start();
        }
    }

    /// <summary>
    /// True from Start until the coroutine ends or is stopped.
    /// </summary>
    public bool Running
    {
        get { return _running; }
    }

    public void Start()
    {
        if (_running || _stopped)
        {
            return;
        }
        _running = true;
        GetRunner().StartCoroutine(Run());
    }

    /// <summary>
    /// The coroutine goes no further; it cannot be started again.
    /// </summary>
    public void Stop()
    {
        _stopped = true;
        _running = false;
    }

    private IEnumerator Run()
    {
        while (!_stopped)
        {
            if (!_routine.MoveNext())
            {
                break;
            }
            yield return _routine.Current;
        }
        _running = false;
    }

    private static TaskRunner GetRunner()
    {
        if (_runner == null)
        {
            GameObject runnerObject = new GameObject("TaskRunner");
            Object.DontDestroyOnLoad(runnerObject);
            _runner = runnerObject.AddComponent<TaskRunner>();
        }
        return _runner;
    }
}

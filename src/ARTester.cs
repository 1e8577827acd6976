using UnityEngine;

/// <summary>
/// Base of the debug panels (OnGUI testers). A tester is only on when Blackboard.TestersEnabled.
/// </summary>
public class ARTester : MonoBehaviour
{
    protected void Awake()
    {
        enabled = Blackboard.Instance.TestersEnabled;
    }
}

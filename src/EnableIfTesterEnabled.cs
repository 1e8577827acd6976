/*
 * On Awake, shows its GameObject only when the blackboard's TestersEnabled flag is set and hides
 * it otherwise.
 */
using UnityEngine;

public class EnableIfTesterEnabled : MonoBehaviour
{

  void Awake () 
    {
        gameObject.SetActive(Blackboard.Instance.TestersEnabled);
    }
}

// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): the component that runs Vuforia. Enabling it
// starts Vuforia (see VuforiaARController); disabling it pauses tracking. The scene builds it disabled: the game
// enables it (DPVuforiaManager.StartVuforia) after registering for the background-texture-changed callback.
using UnityEngine;

namespace Vuforia
{
    public class VuforiaBehaviour : MonoBehaviour
    {
        private void OnEnable()
        {
            VuforiaARController.Instance.OnBehaviourEnabled(this);
        }

        private void Update()
        {
            VuforiaARController.Instance.OnBehaviourUpdate();
        }
    }
}

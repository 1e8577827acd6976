// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): hides a target's editor mesh at run time;
// the stand-in draws nothing, so it has nothing to do.
using UnityEngine;

namespace Vuforia
{
    public class TurnOffBehaviour : MonoBehaviour
    {
    }
}

// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): an image target (a card) in the scene, with
// its printed size in scene units (1 x 1 unless the scene builder sets it).
using UnityEngine;

namespace Vuforia
{
    public class ImageTargetBehaviour : DataSetTrackableBehaviour
    {
        [SerializeField]
        private Vector2 _size = new Vector2(1f, 1f);

        public Vector2 GetSize()
        {
            return _size;
        }
    }
}

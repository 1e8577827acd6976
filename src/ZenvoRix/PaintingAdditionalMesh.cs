using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// Marks an extra mesh of a painted object: rays that hit it paint the Painting it points at.
    /// </summary>
    public class PaintingAdditionalMesh : MonoBehaviour
    {
        [SerializeField]
        private Painting painting;

        public Painting Painting
        {
            get { return painting; }
        }
    }
}

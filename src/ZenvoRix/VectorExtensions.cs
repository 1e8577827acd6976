using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// Vector helpers of the ZenvoRix drag code.
    /// </summary>
    public static class VectorExtensions
    {
        /// <summary>
        /// A copy of the vector with x and y replaced and z kept.
        /// </summary>
        public static Vector3 CopyChangeXY(this Vector3 vector, float x, float y)
        {
            return new Vector3(x, y, vector.z);
        }
    }
}

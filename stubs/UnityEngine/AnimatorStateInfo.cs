// Part of the engine stand-in (Unity is not rebuilt): what an Animator layer is playing.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int _fullPathHash;
        private readonly int _shortNameHash;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime, float length, float speed)
        {
            _fullPathHash = fullPathHash;
            _shortNameHash = shortNameHash;
        }

        public int fullPathHash
        {
            get { return _fullPathHash; }
        }

        // The short state name or its full path ("Base Layer.Name").
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == _fullPathHash || h == _shortNameHash;
        }
    }
}

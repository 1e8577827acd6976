// Part of the engine stand-in (Unity is not rebuilt): a skinned mesh renderer; with no skinning, the
// baked mesh is a copy of the shared mesh.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField]
        private Mesh _sharedMesh;
        [SerializeField]
        private Bounds _localBounds;
        [SerializeField]
        private bool _hasLocalBounds;

        public Bounds localBounds
        {
            get { return _hasLocalBounds || _sharedMesh == null ? _localBounds : _sharedMesh.bounds; }
            set
            {
                _localBounds = value;
                _hasLocalBounds = true;
            }
        }

        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null)
                return;
            if (_sharedMesh == null)
                mesh.Clear();
            else
                mesh.CopyFrom(_sharedMesh);
        }

        internal override bool TryGetLocalBounds(out Bounds local)
        {
            local = localBounds;
            return _hasLocalBounds || _sharedMesh != null;
        }
    }
}

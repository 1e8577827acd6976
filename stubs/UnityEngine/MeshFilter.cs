// Part of the engine stand-in (Unity is not rebuilt): holds a renderer's mesh; `mesh` gives this filter
// its own copy of the shared mesh on first access, as Unity does.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        [SerializeField]
        private Mesh _sharedMesh;

        public Mesh sharedMesh
        {
            get { return _sharedMesh; }
            set { _sharedMesh = value; }
        }

        public Mesh mesh
        {
            get
            {
                if (_sharedMesh == null)
                {
                    _sharedMesh = new Mesh();
                    _sharedMesh.InstanceOwner = this;
                }
                else if (_sharedMesh.InstanceOwner != this)
                {
                    Mesh copy = new Mesh();
                    copy.CopyFrom(_sharedMesh);
                    copy.name = _sharedMesh.name.EndsWith(" Instance") ? _sharedMesh.name : _sharedMesh.name + " Instance";
                    copy.InstanceOwner = this;
                    _sharedMesh = copy;
                }
                return _sharedMesh;
            }
            set { _sharedMesh = value; }
        }
    }
}

// Part of the engine stand-in (Unity is not rebuilt): mesh data (vertices, uv) with
// its local bounds. Nothing is drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private Vector2[] _uv2 = new Vector2[0];
        private Color[] _colors = new Color[0];
        private int[] _triangles = new int[0];
        private Bounds _bounds = new Bounds(Vector3.zero, Vector3.zero);

        // The filter that made this mesh as its own instance (MeshFilter.mesh).
        internal MeshFilter InstanceOwner;

        public Mesh()
        {
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set
            {
                _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            // Any length is stored here, with null kept as an empty array. Unity instead logs an
            // error and leaves uv unchanged when the array's length differs from the vertex count.
            set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Bounds bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                _bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = _vertices[0];
            Vector3 max = _vertices[0];
            foreach (Vector3 v in _vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            _bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _normals = new Vector3[0];
            _uv = new Vector2[0];
            _uv2 = new Vector2[0];
            _colors = new Color[0];
            _triangles = new int[0];
            _bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        internal void CopyFrom(Mesh other)
        {
            _vertices = (Vector3[])other._vertices.Clone();
            _normals = (Vector3[])other._normals.Clone();
            _uv = (Vector2[])other._uv.Clone();
            _uv2 = (Vector2[])other._uv2.Clone();
            _colors = (Color[])other._colors.Clone();
            _triangles = (int[])other._triangles.Clone();
            _bounds = other._bounds;
        }

        internal override Object CloneAsset()
        {
            Mesh copy = (Mesh)base.CloneAsset();
            copy.CopyFrom(this);
            copy.InstanceOwner = null;
            return copy;
        }
    }
}

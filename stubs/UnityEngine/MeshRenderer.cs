// Part of the engine stand-in (Unity is not rebuilt): draws the MeshFilter's mesh (as state only).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        internal override bool TryGetLocalBounds(out Bounds local)
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter == null ? null : filter.sharedMesh;
            if (mesh == null)
            {
                local = new Bounds(Vector3.zero, Vector3.zero);
                return false;
            }
            local = mesh.bounds;
            return true;
        }
    }
}

// Part of the engine stand-in (Unity is not rebuilt): a renderer as state (materials, enabled, bounds);
// nothing is drawn. `material` gives this renderer its own copy of the shared material on first access,
// as Unity does; `sharedMaterial` is the assigned one.
namespace UnityEngine.Rendering
{
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool _enabled = true;
        [SerializeField]
        private Material[] _sharedMaterials = new Material[0];

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set { SetMaterialAt(0, value); }
        }

        public Material material
        {
            get
            {
                if (_sharedMaterials.Length == 0 || _sharedMaterials[0] == null)
                    return null;
                return OwnMaterialAt(0);
            }
            set { SetMaterialAt(0, value); }
        }

        // World-space bounds: the local bounds (mesh, sprite...) under the transform.
        public Bounds bounds
        {
            get
            {
                Bounds local;
                if (!TryGetLocalBounds(out local))
                    return new Bounds(transform.position, Vector3.zero);
                return PhysicsGeometry.WorldBounds(transform, local.center, local.size);
            }
        }

        internal virtual bool TryGetLocalBounds(out Bounds local)
        {
            local = new Bounds(Vector3.zero, Vector3.zero);
            return false;
        }

        // The material at index i as this renderer's own instance (made from the shared one once).
        private Material OwnMaterialAt(int i)
        {
            Material m = _sharedMaterials[i];
            if (m.InstanceOwner == this)
                return m;
            Material copy = new Material(m);
            copy.name = m.name.EndsWith(" (Instance)") ? m.name : m.name + " (Instance)";
            copy.InstanceOwner = this;
            SetMaterialAt(i, copy);
            return copy;
        }

        // Arrays are replaced, never changed in place (a copied renderer may share the old array).
        private void SetMaterialAt(int i, Material m)
        {
            Material[] next = new Material[System.Math.Max(_sharedMaterials.Length, i + 1)];
            System.Array.Copy(_sharedMaterials, next, _sharedMaterials.Length);
            next[i] = m;
            _sharedMaterials = next;
        }
    }
}

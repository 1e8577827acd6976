// Part of the engine stand-in (Unity is not rebuilt): a renderer as state (materials, enabled, bounds);
// nothing is drawn. `material` gives this renderer its own copy of the shared material on first access,
// as Unity does; `sharedMaterial` is the assigned one.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool _enabled = true;
        [SerializeField]
        private Material[] _sharedMaterials = new Material[0];
        [SerializeField]
        private Rendering.ShadowCastingMode _shadowCastingMode = Rendering.ShadowCastingMode.On;
        [SerializeField]
        private bool _receiveShadows = true;
        [SerializeField]
        private int _sortingOrder;
        [SerializeField]
        private string _sortingLayerName = "Default";

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool isVisible
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set { SetMaterialAt(0, value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set { _sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); }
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

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[_sharedMaterials.Length];
                for (int i = 0; i < result.Length; i++)
                    result[i] = _sharedMaterials[i] == null ? null : OwnMaterialAt(i);
                return result;
            }
            set { sharedMaterials = value; }
        }

        public Rendering.ShadowCastingMode shadowCastingMode
        {
            get { return _shadowCastingMode; }
            set { _shadowCastingMode = value; }
        }

        public bool receiveShadows
        {
            get { return _receiveShadows; }
            set { _receiveShadows = value; }
        }

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return _sortingLayerName; }
            set { _sortingLayerName = value; }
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

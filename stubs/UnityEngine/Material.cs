// Part of the engine stand-in (Unity is not rebuilt): a material as a property bag by name (colours,
// floats, ints, matrices, textures with their offsets and scales). HasProperty is true for a
// property that has been set; "_MainTex" backs mainTexture.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Shader _shader;
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private Dictionary<string, Matrix4x4> _matrices = new Dictionary<string, Matrix4x4>();
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();

        // The renderer that made this material as its own instance (Renderer.material).
        internal Renderer InstanceOwner;

        public Material(Shader shader)
        {
            _shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            _shader = source._shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader
        {
            get { return _shader; }
            set { _shader = value; }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public bool HasProperty(string name)
        {
            // True only for names that have been set on this material; the shader plays no part,
            // unlike Unity, where a property the shader declares counts even before it is set.
            return name != null && (_colors.ContainsKey(name) || _floats.ContainsKey(name) || _matrices.ContainsKey(name)
                || _textures.ContainsKey(name) || _offsets.ContainsKey(name) || _scales.ContainsKey(name));
        }

        // A colour never set reads as white (the usual default of colour properties).
        public Color GetColor(string name)
        {
            Color c;
            if (_colors.TryGetValue(name, out c))
                return c;
            return Color.white;
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetInt(string name, int value)
        {
            _floats[name] = value;
        }

        public void SetMatrix(string name, Matrix4x4 value)
        {
            _matrices[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture t;
            return _textures.TryGetValue(name, out t) ? t : null;
        }

        public void SetTexture(string name, Texture value)
        {
            _textures[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return _offsets.TryGetValue(name, out v) ? v : Vector2.zero;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            _offsets[name] = value;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            _scales[name] = value;
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            _colors = new Dictionary<string, Color>(mat._colors);
            _floats = new Dictionary<string, float>(mat._floats);
            _matrices = new Dictionary<string, Matrix4x4>(mat._matrices);
            _textures = new Dictionary<string, Texture>(mat._textures);
            _offsets = new Dictionary<string, Vector2>(mat._offsets);
            _scales = new Dictionary<string, Vector2>(mat._scales);
        }

        internal override Object CloneAsset()
        {
            Material copy = (Material)base.CloneAsset();
            copy.CopyPropertiesFromMaterial(this);
            copy.InstanceOwner = null;
            return copy;
        }
    }
}

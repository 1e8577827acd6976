// Part of the engine stand-in (Unity is not rebuilt): a material as a property bag by name (colours,
// floats, ints, vectors, matrices, textures with their offsets and scales). HasProperty is true for a
// property that has been set; "_Color" and "_MainTex" back color and mainTexture.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Shader _shader;
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Matrix4x4> _matrices = new Dictionary<string, Matrix4x4>();
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();
        private HashSet<string> _keywords = new HashSet<string>();
        private int _renderQueue = -1;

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

        // Resources.Load placeholder: a material of the standard shader.
        internal static Material CreatePlaceholder(string path)
        {
            return new Material(Shader.Find("Standard"));
        }

        public Shader shader
        {
            get { return _shader; }
            set { _shader = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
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

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public int renderQueue
        {
            get { return _renderQueue >= 0 ? _renderQueue : (_shader == null ? 2000 : _shader.renderQueue); }
            set { _renderQueue = value; }
        }

        public string[] shaderKeywords
        {
            get { return new List<string>(_keywords).ToArray(); }
            set { _keywords = new HashSet<string>(value ?? new string[0]); }
        }

        public bool HasProperty(string name)
        {
            return name != null && (_colors.ContainsKey(name) || _floats.ContainsKey(name) || _vectors.ContainsKey(name)
                || _matrices.ContainsKey(name) || _textures.ContainsKey(name) || _offsets.ContainsKey(name)
                || _scales.ContainsKey(name));
        }

        public bool HasProperty(int nameID)
        {
            return HasProperty(Shader.PropertyName(nameID));
        }

        // A colour never set reads as white (the usual default of colour properties).
        public Color GetColor(string name)
        {
            Color c;
            if (_colors.TryGetValue(name, out c))
                return c;
            Vector4 v;
            if (_vectors.TryGetValue(name, out v))
                return new Color(v.x, v.y, v.z, v.w);
            return Color.white;
        }

        public Color GetColor(int nameID)
        {
            return GetColor(Shader.PropertyName(nameID));
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public void SetColor(int nameID, Color value)
        {
            SetColor(Shader.PropertyName(nameID), value);
        }

        public float GetFloat(string name)
        {
            float f;
            return _floats.TryGetValue(name, out f) ? f : 0f;
        }

        public float GetFloat(int nameID)
        {
            return GetFloat(Shader.PropertyName(nameID));
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetFloat(int nameID, float value)
        {
            SetFloat(Shader.PropertyName(nameID), value);
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetInt(string name, int value)
        {
            _floats[name] = value;
        }

        public void SetInt(int nameID, int value)
        {
            SetInt(Shader.PropertyName(nameID), value);
        }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            if (_vectors.TryGetValue(name, out v))
                return v;
            Color c;
            if (_colors.TryGetValue(name, out c))
                return new Vector4(c.r, c.g, c.b, c.a);
            return Vector4.zero;
        }

        public void SetVector(string name, Vector4 value)
        {
            _vectors[name] = value;
        }

        public Matrix4x4 GetMatrix(string name)
        {
            Matrix4x4 m;
            return _matrices.TryGetValue(name, out m) ? m : Matrix4x4.identity;
        }

        public void SetMatrix(string name, Matrix4x4 value)
        {
            _matrices[name] = value;
        }

        public void SetMatrix(int nameID, Matrix4x4 value)
        {
            SetMatrix(Shader.PropertyName(nameID), value);
        }

        public Texture GetTexture(string name)
        {
            Texture t;
            return _textures.TryGetValue(name, out t) ? t : null;
        }

        public Texture GetTexture(int nameID)
        {
            return GetTexture(Shader.PropertyName(nameID));
        }

        public void SetTexture(string name, Texture value)
        {
            _textures[name] = value;
        }

        public void SetTexture(int nameID, Texture value)
        {
            SetTexture(Shader.PropertyName(nameID), value);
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

        public Vector2 GetTextureScale(string name)
        {
            Vector2 v;
            return _scales.TryGetValue(name, out v) ? v : Vector2.one;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            _scales[name] = value;
        }

        public string[] GetTexturePropertyNames()
        {
            return new List<string>(_textures.Keys).ToArray();
        }

        public void EnableKeyword(string keyword)
        {
            _keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            _keywords.Remove(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return _keywords.Contains(keyword);
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            _colors = new Dictionary<string, Color>(mat._colors);
            _floats = new Dictionary<string, float>(mat._floats);
            _vectors = new Dictionary<string, Vector4>(mat._vectors);
            _matrices = new Dictionary<string, Matrix4x4>(mat._matrices);
            _textures = new Dictionary<string, Texture>(mat._textures);
            _offsets = new Dictionary<string, Vector2>(mat._offsets);
            _scales = new Dictionary<string, Vector2>(mat._scales);
            _keywords = new HashSet<string>(mat._keywords);
            _renderQueue = mat._renderQueue;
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

// Part of the engine stand-in (Unity is not rebuilt): an Animator without a state graph. Each layer
// plays one named state of AnimationClip.DefaultLength; Play/CrossFade switch at once; a trigger plays
// the state of the same name on the base layer at the next animator update (unless reset first). When
// a state ends, the GameObject's scripts get AnimationFinished(stateName) (see AnimationEvents) and
// the layer goes back to its entry state (named "").
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Only UnscaledTime is named here; Unity also has a normal mode (0) and a physics mode (1).
    /// Any value but UnscaledTime advances by Time.deltaTime in TickAll.
    /// </summary>
    public enum AnimatorUpdateMode
    {
        UnscaledTime = 2
    }

    public sealed class Animator : Behaviour
    {
        private static readonly List<Animator> s_enabled = new List<Animator>();
        private static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        private static uint[] s_crcTable;

        // Serializable so that Instantiate gives a copy its own layers.
        [Serializable]
        private class Layer
        {
            public string Name = "";
            public float Time;
            public bool Playing;
        }

        [SerializeField]
        private float _speed = 1f;
        [SerializeField]
        private AnimatorUpdateMode _updateMode;
        private List<Layer> _layers;
        private Dictionary<int, float> _floats;
        private List<int> _triggers;

        static Animator()
        {
            EngineHost.AfterUpdate += TickAll;
            EngineHost.AfterReset += s_enabled.Clear;
        }

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        // ---- hashes ----

        // CRC32 of the name, as Unity computes it.
        public static int StringToHash(string name)
        {
            if (name == null)
                name = "";
            if (s_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[i] = c;
                }
                s_crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
                crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            int hash = unchecked((int)(crc ^ 0xFFFFFFFFu));
            lock (s_names)
            {
                if (!s_names.ContainsKey(hash))
                    s_names[hash] = name;
            }
            return hash;
        }

        private static string NameOf(int hash)
        {
            string name;
            lock (s_names)
            {
                return s_names.TryGetValue(hash, out name) ? name : hash.ToString();
            }
        }

        // ---- layers and states ----

        private List<Layer> Layers
        {
            get
            {
                if (_layers == null)
                {
                    _layers = new List<Layer>();
                    Layer baseLayer = new Layer();
                    _layers.Add(baseLayer);
                }
                return _layers;
            }
        }

        private Layer LayerAt(int index)
        {
            if (index < 0)
                index = 0;
            while (Layers.Count <= index)
                Layers.Add(new Layer());
            return Layers[index];
        }

        private static string LayerName(int index)
        {
            return index <= 0 ? "Base Layer" : "Layer " + index;
        }

        /// <summary>
        /// The weight is ignored in this stub, unlike Unity, which stores it and blends the layer
        /// by it.
        /// </summary>
        public void SetLayerWeight(int layerIndex, float weight)
        {
        }

        /// <summary>
        /// Any name plays here, even one that no controller holds. A layer of -1 means the base
        /// layer, because LayerAt clamps negatives to 0; Unity instead takes -1 as the first layer
        /// that has the state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            SetState(layer, stateName, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            SetState(layer, NameOf(stateNameHash), normalizedTime);
        }

        // No blending is seen, so a cross-fade switches at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1,
            float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
        {
            // The two transition arguments are ignored; Unity blends the states over
            // normalizedTransitionDuration.
            SetState(layer, stateName, normalizedTimeOffset == float.NegativeInfinity ? 0f : normalizedTimeOffset);
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1,
            float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
        {
            CrossFade(NameOf(stateHashName), normalizedTransitionDuration, layer, normalizedTimeOffset, normalizedTransitionTime);
        }

        // normalizedTime -infinity keeps the time of a state already playing, else starts at 0.
        private void SetState(int layerIndex, string name, float normalizedTime)
        {
            Layer l = LayerAt(layerIndex);
            bool same = l.Playing && l.Name == name;
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (!same)
                    l.Time = 0f;
            }
            else
            {
                l.Time = normalizedTime * AnimationClip.DefaultLength;
            }
            l.Name = name ?? "";
            l.Playing = l.Name.Length > 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int index = layerIndex < 0 ? 0 : layerIndex;
            Layer l = LayerAt(index);
            float length = AnimationClip.DefaultLength;
            return new AnimatorStateInfo(StringToHash(LayerName(index) + "." + l.Name), StringToHash(l.Name),
                length > 0f ? l.Time / length : 0f, length, _speed);
        }

        // ---- parameters ----

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            if (_triggers == null)
                _triggers = new List<int>();
            if (!_triggers.Contains(id))
                _triggers.Add(id);
        }

        public void ResetTrigger(string name)
        {
            ResetTrigger(StringToHash(name));
        }

        public void ResetTrigger(int id)
        {
            if (_triggers != null)
                _triggers.Remove(id);
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        /// <summary>
        /// The value is stored, but nothing in this stub reads it, so parameters never change the
        /// state. In Unity, parameters drive the controller's transitions.
        /// </summary>
        public void SetFloat(int id, float value)
        {
            if (_floats == null)
                _floats = new Dictionary<int, float>();
            _floats[id] = value;
        }

        // ---- frames ----

        internal override void OnEngineEnable()
        {
            base.OnEngineEnable();
            if (!s_enabled.Contains(this))
                s_enabled.Add(this);
        }

        internal override void OnEngineDisable()
        {
            s_enabled.Remove(this);
            base.OnEngineDisable();
        }

        private static void TickAll()
        {
            foreach (Animator a in s_enabled.ToArray())
            {
                if (!a._destroyed && a.isActiveAndEnabled)
                    a.Update(a._updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        // Advances the animator by deltaTime seconds (the engine calls it once per frame).
        public void Update(float deltaTime)
        {
            if (_triggers != null && _triggers.Count > 0)
            {
                int[] fired = _triggers.ToArray();
                _triggers.Clear();
                foreach (int id in fired)
                    SetState(0, NameOf(id), 0f);
            }
            float length = AnimationClip.DefaultLength;
            List<string> finished = null;
            foreach (Layer l in Layers.ToArray())
            {
                if (!l.Playing || _speed == 0f)
                    continue;
                l.Time += deltaTime * _speed;
                bool atEnd = _speed > 0f ? l.Time >= length : l.Time <= 0f;
                if (!atEnd)
                    continue;
                if (finished == null)
                    finished = new List<string>();
                finished.Add(l.Name);
                l.Name = "";
                l.Time = 0f;
                l.Playing = false;
            }
            if (finished == null)
                return;
            foreach (string name in finished)
            {
                if (_destroyed)
                    return;
                AnimationEvents.RaiseFinished(gameObject, name);
            }
        }
    }
}

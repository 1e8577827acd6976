// Part of the engine stand-in (Unity is not rebuilt): a shader is only its name; Find gives the same
// Shader for the same name (unknown names too, as every shader is "included").
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_propertyIds = new Dictionary<string, int>();
        private static readonly List<string> s_propertyNames = new List<string>();

        private Shader(string name)
        {
            this.name = name;
        }

        public static Shader Find(string name)
        {
            if (name == null)
                return null;
            Shader s;
            if (!s_shaders.TryGetValue(name, out s) || s == null)
            {
                s = new Shader(name);
                s_shaders[name] = s;
            }
            return s;
        }

        // Resources.Load placeholder: a shader named after the asset.
        internal static Shader CreatePlaceholder(string path)
        {
            return new Shader(path);
        }

        public bool isSupported
        {
            get { return true; }
        }

        public int renderQueue { get; set; } = 2000;

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_propertyIds.TryGetValue(name, out id))
            {
                id = s_propertyNames.Count;
                s_propertyNames.Add(name);
                s_propertyIds[name] = id;
            }
            return id;
        }

        internal static string PropertyName(int id)
        {
            return id >= 0 && id < s_propertyNames.Count ? s_propertyNames[id] : "";
        }
    }
}

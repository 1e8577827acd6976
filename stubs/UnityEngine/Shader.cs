// Part of the engine stand-in (Unity is not rebuilt): a shader is only its name; Find gives the same
// Shader for the same name (unknown names too, as every shader is "included").
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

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
    }
}

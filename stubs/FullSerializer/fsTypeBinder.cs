// Working replacement for FullSerializer, handing the reflection work on to Newtonsoft.Json: "$type" names a type
// by its full name without the assembly, as FullSerializer writes it ("ClotheData"), and is looked up in every
// loaded assembly.
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
    internal sealed class fsTypeBinder : ISerializationBinder
    {
        private static readonly ConcurrentDictionary<string, Type> Cache = new ConcurrentDictionary<string, Type>();

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = null;
            typeName = serializedType.FullName;
        }

        public Type BindToType(string assemblyName, string typeName)
        {
            var key = assemblyName == null ? typeName : typeName + ", " + assemblyName;
            return Cache.GetOrAdd(key, _ => Find(assemblyName, typeName));
        }

        private static Type Find(string assemblyName, string typeName)
        {
            var type = Type.GetType(typeName);
            if (type == null)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(typeName);
                    if (type != null)
                    {
                        break;
                    }
                }
            }
            if (type == null && assemblyName != null)
            {
                type = Type.GetType(typeName + ", " + assemblyName);
            }
            if (type == null)
            {
                throw new JsonSerializationException("Unknown $type " + typeName);
            }
            return type;
        }
    }
}

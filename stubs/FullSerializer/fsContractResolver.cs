// Working replacement for FullSerializer, handing the reflection work on to Newtonsoft.Json: the members that
// FullSerializer saves. Public fields and [UnityEngine.SerializeField] non-public fields (not [NonSerialized]);
// auto-properties with a public getter and a setter (like FullSerializer, properties with a body are not saved:
// their setters may have side effects, as ClotheData.TextureID clears ARTextureId); base-class members first.
// Engine structs (Vector2/3, Quaternion, Color...) save their public fields only (x/y/z/w, r/g/b/a). Members
// holding engine objects (GameObject, Texture2D...) are left out: saves refer to those by id.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
    internal sealed class fsContractResolver : DefaultContractResolver
    {
        private const BindingFlags DeclaredInstance =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            var indexByName = new Dictionary<string, int>(StringComparer.Ordinal);
            bool engineStruct = objectType.IsValueType && objectType.Namespace == "UnityEngine";

            var chain = new List<Type>();
            for (var type = objectType; type != null && type != typeof(object) && type != typeof(ValueType); type = type.BaseType)
            {
                chain.Insert(0, type);
            }

            foreach (var type in chain)
            {
                foreach (var field in type.GetFields(DeclaredInstance))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsDefined(typeof(CompilerGeneratedAttribute), false))
                    {
                        continue;
                    }
                    bool saved = field.IsPublic || (!engineStruct && field.IsDefined(typeof(UnityEngine.SerializeField), true));
                    if (saved && !IsEngineObject(field.FieldType))
                    {
                        Add(members, indexByName, field);
                    }
                }

                if (engineStruct)
                {
                    continue;
                }

                foreach (var property in type.GetProperties(DeclaredInstance))
                {
                    var getter = property.GetGetMethod(true);
                    var setter = property.GetSetMethod(true);
                    if (getter == null || setter == null || !getter.IsPublic || getter.IsStatic
                        || property.GetIndexParameters().Length > 0 || !IsAutoProperty(property)
                        || IsEngineObject(property.PropertyType))
                    {
                        continue;
                    }
                    Add(members, indexByName, property);
                }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            var field = member as FieldInfo;
            property.Writable = field == null || !field.IsInitOnly;
            return property;
        }

        private static void Add(List<MemberInfo> members, Dictionary<string, int> indexByName, MemberInfo member)
        {
            int index;
            if (indexByName.TryGetValue(member.Name, out index))
            {
                // A derived class's member of the same name (an override or a hiding member) replaces the base one.
                members[index] = member;
            }
            else
            {
                indexByName[member.Name] = members.Count;
                members.Add(member);
            }
        }

        private static bool IsAutoProperty(PropertyInfo property)
        {
            return property.DeclaringType.GetField("<" + property.Name + ">k__BackingField",
                BindingFlags.Instance | BindingFlags.NonPublic) != null;
        }

        private static bool IsEngineObject(Type type)
        {
            return typeof(UnityEngine.Object).IsAssignableFrom(type);
        }
    }
}

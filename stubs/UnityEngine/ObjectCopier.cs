// Part of the engine stand-in (Unity is not rebuilt): Instantiate's deep copy of a GameObject tree.
// Serialized fields are copied as Unity's serializer would (public or [SerializeField], inherited private
// ones included; lists and arrays as new containers; [Serializable] classes by value); references to
// objects and components inside the copied tree are re-pointed to their copies. Engine stand-in
// components copy all their own fields (Unity serializes their native state).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCopier
    {
        private const int MaxDepth = 10;
        private static readonly Assembly s_engineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, List<FieldInfo>> s_fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject;
            if (sourceRoot == null && original is Component)
                sourceRoot = ((Component)original).gameObject;
            if (sourceRoot == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            EngineHost.BeginDefer();
            try
            {
                Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                GameObject copyRoot = CopyTree(sourceRoot, null, map, pairs);
                foreach (KeyValuePair<Component, Component> pair in pairs)
                    CopyComponentFields(pair.Key, pair.Value, map);
                copyRoot.name = sourceRoot.name + "(Clone)";

                Transform src = sourceRoot.transform;
                Transform dst = copyRoot.transform;
                if (position.HasValue)
                {
                    if (parent != null)
                        dst.SetParentRaw(parent);
                    dst.position = position.Value;
                    dst.rotation = rotation ?? Quaternion.identity;
                }
                else if (parent != null)
                {
                    if (worldSpace)
                    {
                        Vector3 p = src.position;
                        Quaternion r = src.rotation;
                        dst.SetParentRaw(parent);
                        dst.position = p;
                        dst.rotation = r;
                    }
                    else
                    {
                        dst.SetParentRaw(parent);
                    }
                }
                else
                {
                    dst._localPosition = src.position;
                    dst._localRotation = src.rotation;
                }
                return (Object)map[original];
            }
            finally
            {
                EngineHost.EndDefer();
            }
        }

        private static GameObject CopyTree(GameObject source, Transform parentCopy, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy._activeSelf = source._activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
            copy.hideFlags = source.hideFlags;

            Transform srcT = source.transform;
            if (srcT.GetType() != typeof(Transform))
                copy.AddComponentInternal(srcT.GetType(), false);
            Transform dstT = copy.transform;
            dstT._localPosition = srcT._localPosition;
            dstT._localRotation = srcT._localRotation;
            dstT._localScale = srcT._localScale;
            if (parentCopy != null)
                dstT.SetParentRaw(parentCopy);
            map[srcT] = dstT;
            pairs.Add(new KeyValuePair<Component, Component>(srcT, dstT));

            foreach (Component c in source.ComponentsSnapshot())
            {
                if (c is Transform || c._destroyed)
                    continue;
                Component cc = copy.AddComponentInternal(c.GetType(), false);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in srcT._children.ToArray())
            {
                if (!child._destroyed)
                    CopyTree(child.gameObject, dstT, map, pairs);
            }
            return copy;
        }

        private static void CopyComponentFields(Component source, Component copy, Dictionary<object, object> map)
        {
            Behaviour sb = source as Behaviour;
            if (sb != null)
                ((Behaviour)copy)._enabled = sb._enabled;
            CopyFields(source, copy, map, 0);
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object)
                || t == typeof(ScriptableObject);
        }

        private static List<FieldInfo> FieldsToCopy(Type type)
        {
            lock (s_fieldCache)
            {
                List<FieldInfo> list;
                if (s_fieldCache.TryGetValue(type, out list))
                    return list;
                list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    bool engine = t.Assembly == s_engineAssembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (engine)
                        {
                            if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                                continue;
                            list.Add(f);
                        }
                        else if (IsSerializedField(f))
                        {
                            list.Add(f);
                        }
                    }
                }
                s_fieldCache[type] = list;
                return list;
            }
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                return false;
            return IsSerializableType(f.FieldType, 0);
        }

        private static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (depth == 0 && t.IsArray && t.GetArrayRank() == 1)
                return IsSerializableType(t.GetElementType(), 1);
            if (depth == 0 && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(t.GetGenericArguments()[0], 1);
            if (t.IsValueType)
                return !t.IsGenericType || t.Assembly != typeof(object).Assembly;
            return IsCustomSerializableClass(t);
        }

        private static bool IsCustomSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static void CopySerializedFields(object source, object copy)
        {
            CopyFields(source, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
        }

        private static void CopyFields(object source, object copy, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in FieldsToCopy(source.GetType()))
            {
                object value = f.GetValue(source);
                f.SetValue(copy, CopyValue(value, map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy. Unity's serializer cannot keep null in a field
            // whose type is a [Serializable] class, so a Unity clone has a fresh instance there; a
            // clone made here can hold null where a Unity clone would not.
            if (value == null)
                return null;
            Object uo = value as Object;
            if (uo != null)
            {
                object mapped;
                if (map.TryGetValue(uo, out mapped))
                    return mapped;
                return uo;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string)
                return value;
            if (value is Delegate)
                return value;
            Array arr = value as Array;
            if (arr != null)
            {
                Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList nl = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object item in src)
                    nl.Add(CopyValue(item, map, depth + 1));
                return nl;
            }
            IDictionary dict = value as IDictionary;
            if (dict != null && t.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict)
                    nd[e.Key] = CopyValue(e.Value, map, depth + 1);
                return nd;
            }
            // The copy is built from the value's runtime type, so an instance of a derived class
            // in a field declared as its base type keeps its derived type and fields. Without
            // [SerializeReference], Unity's serializer writes such a field by its declared type,
            // so a Unity clone would hold a base-type instance.
            if (IsCustomSerializableClass(t) || t.Assembly == s_engineAssembly && t.IsDefined(typeof(SerializableAttribute), false))
            {
                if (depth >= MaxDepth)
                    return null;
                object copy;
                try
                {
                    copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(t, true)
                        : RuntimeHelpers.GetUninitializedObject(t);
                }
                catch (Exception)
                {
                    return value;
                }
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}

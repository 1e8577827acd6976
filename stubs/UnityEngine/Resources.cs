// Part of the engine stand-in (Unity is not rebuilt): Resources.Load. Prefabs come from builders that
// the host registers (EngineHost.RegisterPrefab); text assets from AppContext.BaseDirectory/Resources
// (<path>.json, .txt or .bytes); art types (textures, sprites, clips...) are blank placeholders, also for
// an untyped load of a path that the host registered with EngineHost.RegisterAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        internal static void ClearCache()
        {
            s_cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
                return null;
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').TrimStart('/');

            bool wantsObjectTree = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)
                || type.IsInterface;
            if (wantsObjectTree && EngineHost.HasPrefab(path))
            {
                GameObject prefab = EngineHost.GetPrefab(path);
                if (prefab == null)
                    return null;
                if (type == typeof(Object) || type == typeof(GameObject))
                    return prefab;
                return prefab.GetComponent(type);
            }
            if (wantsObjectTree && type != typeof(Object))
                return null;

            Type assetType = type == typeof(Object) ? EngineHost.GetAssetType(path) : null;
            if (assetType != null)
                return LoadPlaceholder(path, assetType);
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                TextAsset text = LoadText(path);
                if (text != null || type == typeof(TextAsset))
                    return text;
                return null;
            }
            // Any other type gets a blank placeholder whether or not the path names an asset, so
            // in this stub loading a missing texture or clip still returns an object, where Unity
            // returns null.
            return LoadPlaceholder(path, type);
        }

        private static TextAsset LoadText(string path)
        {
            string key = "text:" + path;
            Object cached;
            if (s_cache.TryGetValue(key, out cached))
                return (TextAsset)cached;
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in s_textExtensions)
            {
                string file = basePath + ext;
                if (File.Exists(file))
                {
                    TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                    asset.name = Path.GetFileName(path);
                    s_cache[key] = asset;
                    return asset;
                }
            }
            return null;
        }

        private static Object LoadPlaceholder(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object cached;
            if (s_cache.TryGetValue(key, out cached) && cached != null)
                return cached;
            Object made = MakePlaceholder(type);
            if (made != null)
            {
                made.name = Path.GetFileName(path);
                s_cache[key] = made;
            }
            return made;
        }

        // A placeholder is a new instance made by the type's parameterless constructor.
        private static Object MakePlaceholder(Type type)
        {
            if (type.IsAbstract)
                return null;
            try
            {
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    return (Object)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return AsyncOperation.Done();
        }

        /// <summary>
        /// The argument is ignored in this stub; in Unity this frees the given asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }
}

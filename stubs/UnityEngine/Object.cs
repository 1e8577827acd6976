// Part of the engine stand-in (Unity is not rebuilt): base of every engine object, with the
// "destroyed is null" comparison, Instantiate (deep copy of a GameObject tree), Destroy and Find*.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId = 1;

        private string _name = "";
        private int _instanceId;
        internal bool _destroyed;

        public Object()
        {
            _instanceId = s_nextId++;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        // Components read and write their GameObject's name, as in Unity.
        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value ?? "";
        }

        public HideFlags hideFlags { get; set; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        internal static bool IsNull(Object o)
        {
            return (object)o == null || o._destroyed;
        }

        // As Unity: a destroyed object equals null; two live references compare by identity.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null;
            bool yNull = (object)y == null;
            if (xNull && yNull)
                return true;
            if (yNull)
                return x._destroyed;
            if (xNull)
                return y._destroyed;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return ObjectCopier.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCopier.Instantiate(original, null, false, null, null);
        }

        // Copy of a non-GameObject asset (material, scriptable object...). Stand-in types that hold
        // mutable containers override this to copy them.
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.InitCloneIdentity();
            return copy;
        }

        private void InitCloneIdentity()
        {
            // MemberwiseClone copies the id; give the copy its own.
            _instanceId = s_nextId++;
            _destroyed = false;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            if (IsAsset(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            EngineHost.QueueDestroy(obj, t);
        }

        // A prefab asset (made by a host prefab builder) or a component of one.
        internal static bool IsAsset(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null && obj is Component)
                go = ((Component)obj).gameObject;
            return go != null && go._isAsset;
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj))
                return;
            if (!allowDestroyingAssets && IsAsset(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.\nIf you really want to remove an asset use DestroyImmediate (theObject, true);");
                return;
            }
            DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj))
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.DestroyTree();
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.gameObject.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
                c.gameObject.DestroyComponent(c);
                return;
            }
            obj._destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
                return;
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go == null)
                return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go._dontDestroyOnLoad = true;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T), false);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in EnumerateSceneObjects(type, includeInactive))
                return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EnumerateSceneObjects(typeof(T), includeInactive))
                list.Add((T)o);
            return list.ToArray();
        }

        // Scene objects (never prefab assets) of the given type: GameObjects, or components on them.
        internal static IEnumerable<Object> EnumerateSceneObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in GameObject.SceneObjects(includeInactive))
            {
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.ComponentsSnapshot())
                {
                    if (!IsNull(c) && type.IsInstanceOfType(c))
                        yield return c;
                }
            }
        }
    }

    /// <summary>
    /// Only HideAndDontSave (61) is defined here; Unity's HideFlags also has None, HideInHierarchy,
    /// DontSave and other members.
    /// </summary>
    public enum HideFlags
    {
        HideAndDontSave = 61
    }
}

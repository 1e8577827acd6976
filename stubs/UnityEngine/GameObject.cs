// Part of the engine stand-in (Unity is not rebuilt): GameObject with its components, active state,
// tag, layer and name, and the component queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        // Every live GameObject (scene objects and prefab assets), in creation order.
        private static readonly List<GameObject> s_all = new List<GameObject>();

        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _dontDestroyOnLoad;
        private string _tag = "Untagged";
        private int _layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _isAsset = EngineHost.BuildingPrefab;
            s_all.Add(this);
            AddComponentInternal(typeof(Transform), false);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            if (components == null)
                return;
            foreach (Type t in components)
                AddComponent(t);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf)
                    return false;
                Transform p = _transform._parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public bool isStatic { get; set; }

        public string tag
        {
            get { return _tag; }
            // Any tag string is stored here, with null or empty kept as Untagged; Unity instead
            // raises an error when the tag is not defined in its tag manager.
            set { _tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public int layer
        {
            get { return _layer; }
            // Any int is stored, with no range check, unlike Unity, which rejects a layer outside
            // 0 to 31 with an error.
            set { _layer = value; }
        }

        public bool CompareTag(string tag)
        {
            // A plain string comparison that gives false for an undefined tag, unlike Unity, which
            // also logs an error when the tag is not defined.
            return _tag == tag;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            RefreshLifecycleTree();
        }

        // Runs Awake/OnEnable/OnDisable for this object and its children after a change of active
        // state or parent.
        internal void RefreshLifecycleTree()
        {
            if (_destroyed)
                return;
            foreach (Component c in ComponentsSnapshot())
            {
                Behaviour b = c as Behaviour;
                if (b != null && !b._destroyed)
                    b.UpdateLifecycle();
            }
            if (_transform == null)
                return;
            foreach (Transform child in _transform._children.ToArray())
            {
                if (!child._destroyed)
                    child.gameObject.RefreshLifecycleTree();
            }
        }

        // ---- components ----

        internal Component[] ComponentsSnapshot()
        {
            return _components.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (componentType.IsAbstract)
            {
                Debug.LogError("Cannot add component of abstract type " + componentType.Name);
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                AddRequired(req.m_Type0);
                AddRequired(req.m_Type1);
                AddRequired(req.m_Type2);
            }
            return AddComponentInternal(componentType, true);
        }

        private void AddRequired(Type t)
        {
            if (t == null || t.IsAbstract || GetComponent(t) != null)
                return;
            AddComponent(t);
        }

        // Creates the component. With runLifecycle false (used by Instantiate) Awake/OnEnable wait for
        // the caller's deferral to end.
        internal Component AddComponentInternal(Type componentType, bool runLifecycle)
        {
            if (typeof(Transform).IsAssignableFrom(componentType) && _transform != null)
            {
                if (_transform.GetType() == componentType)
                    return _transform;
                return ReplaceTransform(componentType);
            }
            Component c = Component.Create(componentType, this);
            _components.Add(c);
            if (c is Transform)
                _transform = (Transform)c;
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (EngineHost.IsDeferring || !runLifecycle)
                    EngineHost.AddPending(b);
                else
                    b.UpdateLifecycle();
            }
            return c;
        }

        // A GameObject that gets a RectTransform uses it as its transform (keeps place, pose, children).
        private Transform ReplaceTransform(Type transformType)
        {
            Transform old = _transform;
            Transform nt = (Transform)Component.Create(transformType, this);
            nt.TakeOverFrom(old);
            int idx = _components.IndexOf(old);
            _components[idx] = nt;
            _transform = nt;
            old._destroyed = true;
            return nt;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            CollectOwn(list);
            return list.ToArray();
        }

        private void CollectOwn<T>(List<T> list)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && c is T)
                    list.Add((T)(object)c);
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return default(T);
            T own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in _transform._children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            CollectOwn(list);
            foreach (Transform child in _transform._children)
                child.gameObject.CollectInChildren(list, includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                GameObject go = t.gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                T found = go.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        // ---- finding ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (name.IndexOf('/') >= 0)
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in SceneObjects(false))
                {
                    if (go._transform._parent != null || go.name != rootName)
                        continue;
                    if (slash < 0)
                        return go;
                    Transform t = go._transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in SceneObjects(false))
            {
                if (go.name == name)
                    return go;
            }
            return null;
        }

        // Scene objects (not prefab assets, not destroyed), in creation order; a snapshot, so callers may
        // create or destroy objects while iterating.
        internal static List<GameObject> SceneObjects(bool includeInactive)
        {
            List<GameObject> list = new List<GameObject>(s_all.Count);
            foreach (GameObject go in s_all)
            {
                if (go._destroyed || go._isAsset)
                    continue;
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                list.Add(go);
            }
            return list;
        }

        // Every live GameObject, prefab assets included (snapshot).
        internal static List<GameObject> AllObjects()
        {
            return new List<GameObject>(s_all);
        }

        // ---- destruction ----

        internal void DestroyTree()
        {
            if (_destroyed)
                return;
            DisableTree();
            DestroyTreeInner();
            Transform p = _transform._parent;
            if (p != null)
                p._children.Remove(_transform);
            _transform._parent = null;
        }

        private void DisableTree()
        {
            foreach (Component c in ComponentsSnapshot())
            {
                Behaviour b = c as Behaviour;
                if (b != null && !b._destroyed)
                    b.ForceDisable();
            }
            foreach (Transform child in _transform._children.ToArray())
                child.gameObject.DisableTree();
        }

        private void DestroyTreeInner()
        {
            if (_destroyed)
                return;
            // As in Unity, an object's components stay readable (GetComponent) while their OnDestroy
            // messages run; they count as destroyed once all of them have run.
            List<Component> ending = new List<Component>();
            foreach (Component c in ComponentsSnapshot())
            {
                if (!c._destroyed && !(c is Transform))
                    ending.Add(c);
            }
            foreach (Component c in ending)
            {
                try
                {
                    if (!c._destroyed)
                        c.OnEngineDestroy();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (Component c in ending)
                c._destroyed = true;
            foreach (Transform child in _transform._children.ToArray())
                child.gameObject.DestroyTreeInner();
            _transform.DestroyComponentInternal();
            _destroyed = true;
            s_all.Remove(this);
        }

        internal void DestroyComponent(Component c)
        {
            if (c._destroyed || !_components.Contains(c))
                return;
            Behaviour b = c as Behaviour;
            if (b != null)
                b.ForceDisable();
            c.DestroyComponentInternal();
            _components.Remove(c);
        }
    }
}

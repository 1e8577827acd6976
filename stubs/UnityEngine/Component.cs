// Part of the engine stand-in (Unity is not rebuilt): base of every component, attached to one GameObject.
using System;

namespace UnityEngine
{
    public partial class Component : Object
    {
        [ThreadStatic]
        private static GameObject s_constructingOwner;

        internal GameObject _gameObject;

        public Component()
        {
            // Set while GameObject.AddComponent creates the component, so constructors can reach it.
            _gameObject = s_constructingOwner;
        }

        internal static Component Create(Type type, GameObject owner)
        {
            GameObject previous = s_constructingOwner;
            s_constructingOwner = owner;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c._gameObject = owner;
                return c;
            }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                s_constructingOwner = previous;
            }
        }

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject == null ? null : _gameObject._transform; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        internal override string GetName()
        {
            return _gameObject == null ? base.GetName() : _gameObject.name;
        }

        internal override void SetName(string value)
        {
            if (_gameObject == null)
                base.SetName(value);
            else
                _gameObject.name = value;
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>(false);
        }

        // Called once when the component is destroyed (after OnDisable for behaviours). Stand-in
        // components that keep engine state override it and call base.
        internal virtual void OnEngineDestroy()
        {
        }

        internal void DestroyComponentInternal()
        {
            if (_destroyed)
                return;
            try
            {
                OnEngineDestroy();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            _destroyed = true;
        }
    }
}

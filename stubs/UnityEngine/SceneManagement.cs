// Part of the engine stand-in (Unity is not rebuilt): scenes are builders that the host registers
// (EngineHost.RegisterScene). A load happens at the end of the current frame, or at once outside a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly string _name;
        private readonly int _handle;

        internal Scene(string name, int handle)
        {
            _name = name;
            _handle = handle;
        }

        public string name
        {
            get { return _name; }
        }

        public int handle
        {
            get { return _handle; }
        }

        public int buildIndex
        {
            get { return -1; }
        }

        public bool isLoaded
        {
            get { return _handle != 0; }
        }

        public string path
        {
            get { return _name == null ? null : "Assets/Scenes/" + _name + ".unity"; }
        }

        public bool IsValid()
        {
            return _handle != 0;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            if (_handle == SceneManager.GetActiveScene()._handle)
            {
                foreach (GameObject go in GameObject.SceneObjects(true))
                {
                    if (go.transform.parent == null && !go._dontDestroyOnLoad)
                        roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs._handle == rhs._handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs._handle != rhs._handle;
        }

        public bool Equals(Scene other)
        {
            return _handle == other._handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && Equals((Scene)other);
        }

        public override int GetHashCode()
        {
            return _handle;
        }
    }

    public static class SceneManager
    {
        private static Scene s_active;
        private static int s_nextHandle = 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        public static int sceneCount
        {
            get { return s_active.IsValid() ? 1 : 0; }
        }

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            EngineHost.RequestSceneLoad(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return EngineHost.RequestSceneLoad(sceneName, mode);
        }

        internal static Scene SetActive(string name)
        {
            Scene previous = s_active;
            s_active = new Scene(name, s_nextHandle++);
            if (previous.IsValid() && sceneUnloaded != null)
                sceneUnloaded(previous);
            return s_active;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Action<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler == null)
                return;
            foreach (Action<Scene, LoadSceneMode> h in handler.GetInvocationList())
            {
                try
                {
                    h(scene, mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ResetState()
        {
            s_active = new Scene();
        }
    }
}

// Part of the engine stand-in (Unity is not rebuilt): scenes are builders that the host registers
// (EngineHost.RegisterScene). A load happens at the end of the current frame, or at once outside a frame.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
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

        public bool IsValid()
        {
            return _handle != 0;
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

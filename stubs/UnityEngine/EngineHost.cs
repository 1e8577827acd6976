// Part of the engine stand-in (Unity is not rebuilt): the host API that a program or a test uses to
// drive the engine's part: frames, scenes, prefabs, screen, input, data path and the log.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Time.deltaTime of each frame (before timeScale).
        public static float FrameStep = 1f / 30f;

        // Every Debug.Log* line: (level "Log", "Warning" or "Error", text). Exceptions are "Error" lines
        // holding the exception with its stack trace.
        public static event Action<string, string> LogMessage;

        internal enum CoroutinePhase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        private class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public float RepeatRate;
            public bool Cancelled;
        }

        private class DestroyEntry
        {
            public Object Target;
            public double Due;
        }

        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.Ordinal);
        private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>(StringComparer.Ordinal);
        private static readonly Dictionary<string, Type> s_assetTypes = new Dictionary<string, Type>(StringComparer.Ordinal);
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<DestroyEntry> s_destroyQueue = new List<DestroyEntry>();
        private static readonly List<Behaviour> s_pending = new List<Behaviour>();
        private static int s_deferDepth;
        private static int s_prefabDepth;
        private static bool s_inFrame;
        private static bool s_loadingScene;
        private static string s_pendingScene;
        private static LoadSceneMode s_pendingSceneMode;
        private static AsyncOperation s_pendingSceneOp;

        // Per-frame hooks for other stand-in parts (tweens, animations...): after the scripts' Update,
        // and after their LateUpdate.
        internal static event Action AfterUpdate;
        internal static event Action AfterLateUpdate;
        // Raised by Reset after every object is destroyed, so stand-in parts can clear their state.
        internal static event Action AfterReset;

        public static void Reset()
        {
            s_pendingScene = null;
            s_pendingSceneOp = null;
            s_deferDepth = 0;
            s_prefabDepth = 0;
            s_pending.Clear();
            foreach (GameObject go in GameObject.AllObjects())
            {
                if (!go._destroyed && go.transform.parent == null)
                {
                    try
                    {
                        go.DestroyTree();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            foreach (GameObject go in GameObject.AllObjects())
                go.DestroyTree();
            s_prefabs.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_inFrame = false;
            s_loadingScene = false;
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            SceneManager.ResetState();
            if (AfterReset != null)
                AfterReset();
        }

        public static void RunFrames(int count = 1)
        {
            for (int i = 0; i < count; i++)
                RunFrame();
        }

        /// <summary>
        /// Runs one frame in which the host's input (a UI click, say) happens after Update, as a
        /// player's would, so a scene load it asks for waits for the end of the frame.
        /// </summary>
        public static void RunFrame(Action hostInput)
        {
            Action once = null;
            once = () => { AfterUpdate -= once; hostInput(); };
            AfterUpdate += once;
            RunFrame();
        }

        public static void RegisterScene(string name, Action build)
        {
            s_scenes[name] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            s_prefabBuilders[path] = build;
            s_prefabs.Remove(path);
        }

        // Art that the game loads without a type (Resources.Load(path) as SVGAsset): a blank placeholder of this type.
        public static void RegisterAsset(string path, Type type)
        {
            s_assetTypes[path] = type;
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen.SetSize(width, height);
        }

        public static void SetPersistentDataPath(string path)
        {
            Application.SetPersistentDataPath(path);
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.SetPending(touches);
        }

        /// <summary>Keys (the device's back key is Escape) pressed during the next frame.</summary>
        public static void SetKeys(params KeyCode[] keys)
        {
            Input.SetPendingKeys(keys);
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in AwokenBehaviours())
            {
                if (!mb._destroyed)
                    mb.CallMessage("OnApplicationPause", paused);
            }
        }

        public static void ApplicationQuit()
        {
            foreach (MonoBehaviour mb in AwokenBehaviours())
            {
                if (!mb._destroyed)
                    mb.CallMessage("OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        // ---- frame loop ----

        private static void RunFrame()
        {
            s_inFrame = true;
            try
            {
                float dt = FrameStep * Time.timeScale;
                Time.s_frameCount++;
                Time.s_deltaTime = dt;
                Time.s_unscaledDeltaTime = FrameStep;
                Time.s_time += dt;
                Time.s_unscaledTime += FrameStep;
                Input.BeginFrame();

                foreach (MonoBehaviour mb in LiveBehaviours(true))
                {
                    if (!mb._started && mb._enableCalled && !mb._destroyed)
                    {
                        mb._started = true;
                        mb.CallMessage("Start");
                    }
                }

                double fixedStep = Time.fixedDeltaTime;
                // No cap like Unity's Time.maximumDeltaTime limits the fixed steps here, so one
                // frame runs as many steps as fit in the time it added.
                while (Time.s_fixedTime + fixedStep <= Time.s_time + 1e-6)
                {
                    Time.s_fixedTime += fixedStep;
                    Time.s_inFixedUpdate = true;
                    try
                    {
                        CallOnStarted("FixedUpdate");
                    }
                    finally
                    {
                        Time.s_inFixedUpdate = false;
                    }
                    RunCoroutines(CoroutinePhase.FixedUpdate);
                }

                CallOnStarted("Update");
                RaiseHook(AfterUpdate);
                RunCoroutines(CoroutinePhase.Update);
                RunInvokes();
                CallOnStarted("LateUpdate");
                RaiseHook(AfterLateUpdate);
                // End-of-frame coroutines resume right after LateUpdate because nothing is
                // rendered, whereas Unity resumes WaitForEndOfFrame after rendering.
                RunCoroutines(CoroutinePhase.EndOfFrame);
                // Queued destroys take effect only after the end-of-frame coroutines, whereas
                // Unity destroys objects before rendering and so before WaitForEndOfFrame resumes.
                RunDestroyQueue();
            }
            finally
            {
                s_inFrame = false;
            }
            ProcessPendingSceneLoad();
        }

        private static void RaiseHook(Action hook)
        {
            if (hook == null)
                return;
            foreach (Action a in hook.GetInvocationList())
                Behaviour.SafeCall(a);
        }

        private static void CallOnStarted(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours(true))
            {
                if (mb._started && mb._enableCalled && !mb._destroyed)
                    mb.CallMessage(message);
            }
        }

        // Behaviours of scene objects (snapshot). With enabledOnly, only those whose OnEnable ran.
        internal static List<MonoBehaviour> LiveBehaviours(bool enabledOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.SceneObjects(!enabledOnly))
            {
                foreach (Component c in go._components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb._destroyed && (!enabledOnly || mb._enableCalled))
                        list.Add(mb);
                }
            }
            return list;
        }

        // Behaviours of active scene objects that have been awoken (enabled or not).
        private static List<MonoBehaviour> AwokenBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in LiveBehaviours(false))
            {
                if (mb._awoken && mb.gameObject.activeInHierarchy)
                    list.Add(mb);
            }
            return list;
        }

        // ---- deferred Awake (builders and Instantiate) ----

        internal static bool IsDeferring
        {
            get { return s_deferDepth > 0; }
        }

        internal static bool BuildingPrefab
        {
            get { return s_prefabDepth > 0; }
        }

        internal static void BeginDefer()
        {
            s_deferDepth++;
        }

        internal static void EndDefer()
        {
            s_deferDepth--;
            if (s_deferDepth > 0)
                return;
            s_deferDepth = 0;
            while (s_pending.Count > 0)
            {
                Behaviour[] batch = s_pending.ToArray();
                s_pending.Clear();
                foreach (Behaviour b in batch)
                {
                    b._pendingAwake = false;
                }
                foreach (Behaviour b in batch)
                {
                    if (!b._destroyed)
                        b.UpdateLifecycle();
                }
            }
        }

        internal static void AddPending(Behaviour b)
        {
            b._pendingAwake = true;
            s_pending.Add(b);
        }

        // ---- prefabs ----

        internal static bool HasPrefab(string path)
        {
            return s_prefabBuilders.ContainsKey(path);
        }

        internal static Type GetAssetType(string path)
        {
            Type type;
            return s_assetTypes.TryGetValue(path, out type) ? type : null;
        }

        internal static GameObject GetPrefab(string path)
        {
            GameObject prefab;
            if (s_prefabs.TryGetValue(path, out prefab) && prefab != null)
                return prefab;
            Func<GameObject> build;
            if (!s_prefabBuilders.TryGetValue(path, out build))
                return null;
            s_prefabDepth++;
            BeginDefer();
            try
            {
                prefab = build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                prefab = null;
            }
            finally
            {
                s_prefabDepth--;
                EndDefer();
            }
            if (prefab != null)
                MarkAsset(prefab);
            s_prefabs[path] = prefab;
            return prefab;
        }

        private static void MarkAsset(GameObject go)
        {
            go._isAsset = true;
            foreach (Transform child in go.transform._children)
                MarkAsset(child.gameObject);
        }

        // ---- scenes ----

        internal static AsyncOperation RequestSceneLoad(string name, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_pendingScene = name;
            s_pendingSceneMode = mode;
            s_pendingSceneOp = op;
            // Requested outside a frame, the load runs at once, unlike Unity's
            // SceneManager.LoadScene, which finishes in the next frame; requested inside a frame,
            // it waits until RunFrame ends, and one requested during another load runs after that
            // load.
            if (!s_inFrame && !s_loadingScene)
                ProcessPendingSceneLoad();
            return op;
        }

        private static void ProcessPendingSceneLoad()
        {
            while (s_pendingScene != null && !s_loadingScene)
            {
                string name = s_pendingScene;
                LoadSceneMode mode = s_pendingSceneMode;
                AsyncOperation op = s_pendingSceneOp;
                s_pendingScene = null;
                s_pendingSceneOp = null;
                s_loadingScene = true;
                try
                {
                    LoadSceneNow(name, mode);
                }
                finally
                {
                    s_loadingScene = false;
                }
                if (op != null)
                    op.Complete();
            }
        }

        private static void LoadSceneNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in GameObject.SceneObjects(true))
                {
                    if (!go._destroyed && go.transform.parent == null && !go._dontDestroyOnLoad)
                    {
                        try
                        {
                            go.DestroyTree();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }
            Scene scene = SceneManager.SetActive(name);
            Action build;
            BeginDefer();
            try
            {
                if (s_scenes.TryGetValue(name, out build) && build != null)
                    build();
                else
                    Debug.Log("Scene '" + name + "' has no builder registered: it is loaded empty.");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EndDefer();
            }
            SceneManager.RaiseSceneLoaded(scene, mode);
        }

        // ---- coroutines ----

        internal static void AddCoroutine(Coroutine c)
        {
            s_coroutines.Add(c);
        }

        internal static List<Coroutine> CoroutinesOf(MonoBehaviour owner)
        {
            List<Coroutine> list = new List<Coroutine>();
            foreach (Coroutine c in s_coroutines)
            {
                if (c._owner == (object)owner && !c._finished)
                    list.Add(c);
            }
            return list;
        }

        private static void RunCoroutines(CoroutinePhase phase)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c._finished)
                    continue;
                MonoBehaviour owner = c._owner;
                if (owner._destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
                {
                    c.Stop();
                    continue;
                }
                if (c.IsReady(phase))
                    c.Step();
            }
            s_coroutines.RemoveAll(c => c._finished);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            InvokeEntry e = new InvokeEntry();
            e.Owner = owner;
            e.Method = method;
            e.Due = Time.s_time + time;
            e.RepeatRate = repeatRate;
            s_invokes.Add(e);
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in s_invokes)
            {
                if (e.Owner == (object)owner && (method == null || e.Method == method))
                    e.Cancelled = true;
            }
            s_invokes.RemoveAll(e => e.Cancelled);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.Cancelled)
                    continue;
                if (e.Owner._destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (e.Due > Time.s_time + 1e-5)
                    continue;
                if (e.RepeatRate > 0f)
                    e.Due += e.RepeatRate;
                else
                    e.Cancelled = true;
                e.Owner.CallMessage(e.Method);
            }
            s_invokes.RemoveAll(e => e.Cancelled);
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            DestroyEntry e = new DestroyEntry();
            e.Target = obj;
            e.Due = Time.s_time + delay;
            s_destroyQueue.Add(e);
        }

        private static void RunDestroyQueue()
        {
            List<DestroyEntry> due = new List<DestroyEntry>();
            foreach (DestroyEntry e in s_destroyQueue)
            {
                if (e.Due <= Time.s_time + 1e-5)
                    due.Add(e);
            }
            foreach (DestroyEntry e in due)
            {
                s_destroyQueue.Remove(e);
                try
                {
                    Object.DestroyNow(e.Target);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        // ---- log ----

        internal static void RaiseLog(string level, string text)
        {
            Action<string, string> handler = LogMessage;
            if (handler != null)
                handler(level, text);
        }
    }
}

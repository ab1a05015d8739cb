// Stands in for Unity's scene management (UnityEngine.SceneManagement: Scene, SceneManager,
// LoadSceneMode) and UnityEngine.AsyncOperation. Scenes hold no authored content here: loading one
// drops the objects of the scenes loaded before (Single mode; objects under DontDestroyOnLoad stay),
// makes a new empty scene active, raises EngineLoop.SceneLoading (where the host creates the scene's
// objects), then activeSceneChanged and sceneLoaded. As in Unity, LoadScene takes effect at the start
// of the next frame; LoadSceneAsync too, unless allowSceneActivation holds it back.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Holds LoadScene and LoadSceneAsync requests in one queue that EngineLoop drains at frame
    /// start, in request order, with the first held-back async request stopping the rest. It
    /// differs from Unity for names missing from the build list and in how progress moves.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        bool m_AllowSceneActivation = true;

        public bool isDone { get { return m_IsDone; } }
        /// <summary>
        /// Reads 0.9 from the moment the operation is made until it completes, then 1; Unity's
        /// progress rises from 0 while loading.
        /// </summary>
        public float progress { get { return m_IsDone ? 1f : 0.9f; } }

        public bool allowSceneActivation
        {
            get { return m_AllowSceneActivation; }
            set { m_AllowSceneActivation = value; }
        }

        internal void Complete() { m_IsDone = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        public string name { get { SceneManager.SceneData d = SceneManager.Data(m_Handle); return d != null ? d.Name : null; } }
        public int buildIndex { get { SceneManager.SceneData d = SceneManager.Data(m_Handle); return d != null ? d.BuildIndex : -1; } }

        /// <summary>
        /// Unity throws for a scene that is not loaded; this stub gives no error, only the matching
        /// live roots.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.m_SceneHandle == m_Handle && go.transform.parent == null) roots.Add(go);
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public class SceneManager
    {
        internal sealed class SceneData
        {
            public string Name;
            public int BuildIndex;
            public bool Loaded;
        }

        sealed class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        static int s_NextHandle;
        static int s_ActiveHandle;

        internal const int DontDestroyOnLoadHandle = -1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() { ResetState(); }

        internal static void ResetState()
        {
            s_Scenes.Clear();
            s_Pending.Clear();
            s_Scenes[DontDestroyOnLoadHandle] = new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true };
            s_ActiveHandle = NewScene("");
        }

        static int NewScene(string name)
        {
            int handle = ++s_NextHandle;
            // A name missing from BuildScenes still loads here, as an empty scene with build index
            // -1; Unity logs an error, loads nothing and gives null from LoadSceneAsync.
            s_Scenes[handle] = new SceneData { Name = name, BuildIndex = EngineLoop.BuildScenes.IndexOf(name), Loaded = true };
            return handle;
        }

        internal static SceneData Data(int handle)
        {
            SceneData d;
            return s_Scenes.TryGetValue(handle, out d) ? d : null;
        }

        internal static int ActiveHandle { get { return s_ActiveHandle; } }

        public static Scene GetActiveScene() { return new Scene(s_ActiveHandle); }

        static string NameOf(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= EngineLoop.BuildScenes.Count)
            {
                throw new ArgumentException("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build settings.");
            }
            return EngineLoop.BuildScenes[sceneBuildIndex];
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_Pending.Add(new PendingLoad { Name = sceneName, Mode = mode });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            s_Pending.Add(new PendingLoad { Name = sceneName, Mode = mode, Operation = operation });
            return operation;
        }

        // Called by EngineLoop at the start of a frame.
        internal static void ProcessPendingLoads()
        {
            while (s_Pending.Count > 0)
            {
                PendingLoad load = s_Pending[0];
                if (load.Operation != null && !load.Operation.allowSceneActivation) return;
                s_Pending.RemoveAt(0);
                Load(load.Name, load.Mode);
                if (load.Operation != null) load.Operation.Complete();
            }
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                List<int> unloaded = new List<int>();
                foreach (KeyValuePair<int, SceneData> s in s_Scenes)
                {
                    if (s.Key != DontDestroyOnLoadHandle && s.Value.Loaded) unloaded.Add(s.Key);
                }
                foreach (int handle in unloaded)
                {
                    foreach (GameObject go in new Scene(handle).GetRootGameObjects()) EngineLoop.DestroyNow(go);
                    s_Scenes[handle].Loaded = false;
                }
            }
            int newHandle = NewScene(sceneName);
            Scene scene = new Scene(newHandle);
            if (mode == LoadSceneMode.Single) s_ActiveHandle = newHandle;
            EngineLoop.RaiseSceneLoading(scene);
            if (mode == LoadSceneMode.Single && activeSceneChanged != null) activeSceneChanged(old, scene);
            if (sceneLoaded != null) sceneLoaded(scene, mode);
        }
    }
}

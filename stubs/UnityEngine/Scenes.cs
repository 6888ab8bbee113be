// Stand-in for Unity's UnityEngine.SceneManagement: a scene is the list of root objects Layout.json gives it; loads complete on a later frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        internal int m_Handle;
        public string name { get { return m_Name ?? ""; } }
        /// <summary>
        /// The path is built from the name under a fixed Assets/Scenes folder, unlike Unity, which
        /// gives the scene's real asset path.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public int buildIndex { get { return Layout.SceneIndex(name); } }
        public bool isLoaded { get { return m_Name != null && m_Name == SceneManager.active; } }
        public bool IsValid() { return m_Name != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            if (isLoaded) foreach (var go in Engine.LiveObjects()) if ((object)go.m_Transform.m_Parent == null && !go.keepOnLoad) l.Add(go);
            return l.ToArray();
        }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
    }

    public static class SceneManager
    {
        internal static string active;
        static int handle;
        static AsyncOperation pendingOp;
        static string pendingName;

        public static int sceneCount { get { return active == null ? 0 : 1; } }
        public static int sceneCountInBuildSettings { get { return Layout.SceneCount(); } }
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static Scene GetActiveScene() { return new Scene { m_Name = active ?? "", m_Handle = handle }; }
        public static Scene GetSceneByName(string name) { return name == active ? GetActiveScene() : default(Scene); }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(Layout.SceneName(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(Layout.SceneName(sceneBuildIndex)); }
        /// <summary>
        /// The mode is ignored in this stub: every load, Additive included, replaces the active
        /// scene, and sceneLoaded reports Single. Unity instead keeps the scenes already loaded on
        /// an additive load.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneName == null || !Layout.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation { m_Progress = 0.9f };
            pendingOp = op; pendingName = sceneName;
            return op;
        }

        // at the start of a frame: a requested load whose activation is allowed takes place
        internal static void ProcessPending()
        {
            if (pendingOp == null || !pendingOp.allowSceneActivation) return;
            var op = pendingOp; var name = pendingName;
            pendingOp = null; pendingName = null;
            LoadNow(name);
            op.Complete();
        }

        internal static void LoadNow(string name)
        {
            if (!Layout.HasScene(name)) throw new ArgumentException("No scene named '" + name + "' in Layout.json");
            var old = GetActiveScene();
            Engine.DestroyScene(false);
            if (active != null) { var u = sceneUnloaded; if (u != null) Engine.Safe(() => u(old)); }
            active = name; handle++;
            Time.levelLoadTime = Time.time;
            Layout.BuildScene(name);
            var l = sceneLoaded; if (l != null) Engine.Safe(() => l(GetActiveScene(), LoadSceneMode.Single));
        }

        internal static void Reset() { active = null; pendingOp = null; pendingName = null; }
    }
}

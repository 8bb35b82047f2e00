// Stand-in for Unity's SceneManager and Scene: a scene is a view file Resources/Scenes/<Name>.scene.json, or a scene
// view from a loaded asset bundle; loading Single destroys the objects of the other scenes but those kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>The state of one loaded scene.</summary>
    internal sealed class SceneData
    {
        public string name;
        public string path;
        public int buildIndex = -1;
        public bool isLoaded = true;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data == null ? null : data.name; } }
        public string path { get { return data == null ? null : data.path; } }
        public int buildIndex { get { return data == null ? -1 : data.buildIndex; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }
        public bool IsValid() { return data != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            var d = data;
            return GameObject.AllObjects.Where(g => g.transform.parent == null && g.m_scene == d && d != null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).data == data; }
        public override int GetHashCode() { return data == null ? 0 : data.GetHashCode(); }
    }

    public static class SceneManager
    {
        static readonly List<SceneData> loaded = new List<SceneData>();
        static SceneData active;
        internal static readonly SceneData DontDestroyData = new SceneData { name = "DontDestroyOnLoad" };
        static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>Where a new object goes: the active scene, made on first use when no scene was loaded.</summary>
        internal static SceneData ActiveData
        {
            get
            {
                if (active == null) { active = new SceneData { name = "Untitled" }; loaded.Add(active); }
                return active;
            }
        }

        public static int sceneCount { get { return loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene(ActiveData); }
        public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(loaded.FirstOrDefault(s => s.name == name)); }
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !scene.data.isLoaded) return false;
            var old = active; active = scene.data;
            if (activeSceneChanged != null) activeSceneChanged(new Scene(old), scene);
            return true;
        }

        internal static IEnumerable<GameObject> LiveRoots()
        {
            return GameObject.AllObjects.Where(g => g.transform.parent == null && g.IsLive).ToArray();
        }
        internal static int RootIndex(GameObject go)
        {
            var s = go.m_scene;
            return Array.IndexOf(GameObject.AllObjects.Where(g => g.transform.parent == null && g.m_scene == s).ToArray(), go);
        }

        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode)); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(SceneViews.NameOfIndex(sceneBuildIndex), mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new SceneLoadOperation(sceneName, mode);
            HeadlessPlayer.AddOperation(op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(SceneViews.NameOfIndex(sceneBuildIndex)); }

        /// <summary>
        /// The scene is unloaded at once and the operation is finished before it is returned,
        /// whereas Unity unloads over later frames. Unity also refuses to unload the last loaded
        /// scene, but no such check is made here. An unknown name still returns a finished
        /// operation.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            var s = loaded.FirstOrDefault(x => x.name == sceneName);
            if (s != null) Unload(s);
            op.Finish();
            return op;
        }

        internal static void ProcessPendingLoads()
        {
            var list = pending.ToArray();
            pending.Clear();
            foreach (var p in list) LoadSceneNow(p.Key, p.Value);
        }

        internal static void LoadSceneNow(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var view = SceneViews.Find(sceneName);
            if (view == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (var s in loaded.ToArray()) Unload(s);
            var data = new SceneData { name = view.Name, path = view.Path, buildIndex = view.BuildIndex };
            loaded.Add(data);
            var old = active;
            if (mode == LoadSceneMode.Single || active == null) active = data;
            var roots = ViewLoader.BuildScene(view.Json, view.Origin, data);
            Time.LevelLoaded();
            foreach (var r in roots) if (!r.destroyed) HeadlessPlayer.RefreshHierarchy(r);
            if (old != active && activeSceneChanged != null) activeSceneChanged(new Scene(old), new Scene(active));
            if (sceneLoaded != null) sceneLoaded(new Scene(data), mode);
        }

        static void Unload(SceneData s)
        {
            foreach (var go in GameObject.AllObjects.Where(g => g.transform.parent == null && g.m_scene == s).ToArray())
                Object.DestroyImmediate(go);
            s.isLoaded = false;
            loaded.Remove(s);
            if (active == s) active = null;
            if (sceneUnloaded != null) sceneUnloaded(new Scene(s));
        }

        internal static void Reset()
        {
            loaded.Clear(); pending.Clear(); active = null;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }

        sealed class SceneLoadOperation : AsyncOperation
        {
            readonly string name; readonly LoadSceneMode mode;
            public SceneLoadOperation(string name, LoadSceneMode mode) { this.name = name; this.mode = mode; }
            /// <summary>Loads over a few frames: progress climbs to 0.9 and waits there for allowSceneActivation.</summary>
            internal override void Tick()
            {
                // Progress rises by fixed steps instead of following real work: 0.3, then 0.6,
                // then 0.9 on the third tick. So the earliest load is on the fourth tick, and only
                // once allowSceneActivation is true.
                if (m_progress < 0.9f) { m_progress = Mathf.Min(0.9f, m_progress + 0.3f); return; }
                if (!allowSceneActivation) return;
                LoadSceneNow(name, mode);
                Finish();
            }
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes built by the registered builders, loaded and unloaded
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int next;
        internal readonly int handle = ++next;
        internal string name;
        internal bool loaded;
        internal IEnumerable<GameObject> Roots() =>
            Runtime.objects.Where(go => go && go.transform.parent == null && go.sceneData == this);
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// progress here is only 0 or 1, while Unity's AsyncOperation also reports values in
        /// between during a load.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) => this.data = data;
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects() => data?.Roots().ToArray() ?? new GameObject[0];
        internal SceneData Data => data;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.handle ?? 0;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData active, dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        static readonly List<Action> queue = new List<Action>();

        public static int sceneCount => scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(scenes[index]);
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name));
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || !scenes.Contains(scene.Data)) return false;
            active = scene.Data;
            return true;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(sceneName, out var build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            queue.Add(() => { Load(sceneName, build, mode); op.isDone = true; });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid())
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var op = new AsyncOperation();
            // The unload is queued even when this is the only loaded scene, while Unity refuses to
            // unload the last loaded scene and reports an error.
            queue.Add(() => { Unload(scene.Data); op.isDone = true; });
            return op;
        }

        internal static bool ProcessPending()
        {
            if (queue.Count == 0) return false;
            var ops = queue.ToArray();
            queue.Clear();
            foreach (var op in ops) op();
            return true;
        }

        static void Load(string name, Action build, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in scenes.ToArray()) Unload(s);
            var data = new SceneData { name = name };
            scenes.Add(data);
            if (mode == LoadSceneMode.Single || active == null) active = data;
            var outer = Runtime.buildingScene;
            Runtime.buildingScene = data;
            Runtime.defer++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Runtime.defer--; Runtime.buildingScene = outer; }
            Runtime.Flush();
            data.loaded = true;
        }

        static void Unload(SceneData data)
        {
            if (!scenes.Remove(data)) return;
            foreach (var go in data.Roots().ToArray()) Runtime.DestroyNow(go);
            data.loaded = false;
            if (active == data) active = scenes.FirstOrDefault();
        }

        internal static SceneData ActiveOrDefault()
        {
            if (active == null)
            {
                active = new SceneData { name = "Untitled", loaded = true };
                scenes.Add(active);
            }
            return active;
        }

        internal static void Reset()
        {
            scenes.Clear();
            queue.Clear();
            active = null;
        }
    }
}

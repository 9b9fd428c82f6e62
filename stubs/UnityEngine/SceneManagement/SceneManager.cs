// Unity engine stand-in: scenes, loaded by calling the builder the host registered for the name (working replacement).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public partial struct Scene
    {
        internal int handleValue;

        public string name => SceneManager.NameOf(handleValue);

        /// <summary>
        /// Unity gives the scene's asset path here, but this stub returns the scene name.
        /// </summary>
        public string path => name;

        public bool isLoaded => SceneManager.IsLoaded(handleValue);

        public bool IsValid()
        {
            return handleValue != 0;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.handleValue == b.handleValue;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.handleValue != b.handleValue;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.handleValue == handleValue;
        }

        public override int GetHashCode()
        {
            return handleValue;
        }
    }

    public static partial class SceneManager
    {
        private static readonly Dictionary<int, string> loaded = new Dictionary<int, string>();
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        private static int nextHandle = 1;

        internal static int ActiveSceneHandle { get; private set; }

        internal static bool Loading { get; private set; }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static string NameOf(int handle)
        {
            if (handle == -1)
            {
                return "DontDestroyOnLoad";
            }
            return loaded.TryGetValue(handle, out var n) ? n : null;
        }

        internal static bool IsLoaded(int handle)
        {
            return handle == -1 || loaded.ContainsKey(handle);
        }

        internal static Scene SceneFromHandle(int handle)
        {
            return new Scene { handleValue = handle };
        }

        public static Scene GetActiveScene()
        {
            return SceneFromHandle(ActiveSceneHandle);
        }

        public static Scene GetSceneByName(string name)
        {
            var entry = loaded.FirstOrDefault(l => l.Value == name);
            return SceneFromHandle(entry.Value == null ? 0 : entry.Key);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // Outside a frame this stub builds the scene at once, before LoadScene returns, while
            // Unity always finishes the load in a later frame.
            if (EngineLoop.InFrame)
            {
                pending.Add((sceneName, mode, null));
            }
            else
            {
                Load(sceneName, mode);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        /// <summary>
        /// The whole load runs later, in one step inside ProcessPendingLoads, rather than spread
        /// over frames as in Unity.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        internal static void ProcessPendingLoads()
        {
            foreach (var p in pending.ToList())
            {
                pending.Remove(p);
                Load(p.name, p.mode);
                p.op?.Finish();
            }
        }

        private static void Unload(int handle)
        {
            foreach (var go in GameObject.AllLive.ToList())
            {
                // Prefabs are assets: they outlive the scene whose builder made them.
                if (go.transform.parent == null && !go.dontDestroyOnLoad && !go.isPrefabAsset && go.sceneHandle == handle && !go.isDestroyed)
                {
                    go.DestroyNow();
                }
            }
            loaded.Remove(handle);
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (!EngineLoop.Scenes.TryGetValue(sceneName, out var builder))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var handle in loaded.Keys.ToList())
                {
                    Unload(handle);
                }
                foreach (var go in GameObject.AllLive.ToList())
                {
                    if (go.transform.parent == null && !go.dontDestroyOnLoad && go.InScene && !go.isDestroyed)
                    {
                        go.DestroyNow();
                    }
                }
            }
            int newHandle = nextHandle++;
            loaded[newHandle] = sceneName;
            int previous = ActiveSceneHandle;
            ActiveSceneHandle = newHandle;
            Time.levelLoadTime = Time.time;
            // As a scene file is read whole before any Awake, the built objects wake once the builder is done.
            Loading = true;
            try
            {
                builder();
            }
            finally
            {
                Loading = false;
            }
            var built = new HashSet<GameObject>(GameObject.AllLive.Where(g => g.loading));
            foreach (var go in built)
            {
                go.loading = false;
            }
            foreach (var go in built.ToList())
            {
                var parent = go.transform.parent;
                if ((parent == null || !built.Contains(parent.gameObject)) && go.IsLive && !go.isDestroyed)
                {
                    Lifecycle.Activate(go);
                }
            }
            if (mode == LoadSceneMode.Additive && previous != 0 && loaded.ContainsKey(previous))
            {
                ActiveSceneHandle = previous;
            }
            sceneLoaded?.Invoke(SceneFromHandle(newHandle), mode);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            loaded.Clear();
            pending.Clear();
            ActiveSceneHandle = 0;
        }
    }
}

// Stand-in for the engine's scene management (UnityEngine.SceneManagement): scenes of the settings' list, async loads, sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    /// <summary>A handle to a loaded (or once loaded) scene.</summary>
    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        internal int handle => m_Handle;

        public string name => SceneManager.Info(m_Handle)?.name;

        public int buildIndex => SceneManager.Info(m_Handle)?.buildIndex ?? -1;

        public bool Equals(Scene other) => m_Handle == other.m_Handle;

        public override bool Equals(object other) => other is Scene s && Equals(s);

        public override int GetHashCode() => m_Handle;
    }

    /// <summary>
    /// Scene loading over the settings' scene list. A load is queued; at the end of a frame it reaches progress 0.9, and
    /// on a later frame end (once allowSceneActivation) it activates: a Single load destroys every object not kept by
    /// DontDestroyOnLoad, the scene's registered builder (EngineHost.RegisterSceneBuilder) creates its objects, then
    /// sceneLoaded fires and the operation is done. LoadScene activates at the end of the current frame.
    /// </summary>
    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            public string name;
            public int buildIndex;
        }

        sealed class Load
        {
            public AsyncOperation op;
            public string name;
            public int buildIndex;
            public LoadSceneMode mode;
            public bool immediate;
        }

        internal const int DontDestroyOnLoadHandle = 1;

        static readonly Dictionary<int, SceneInfo> scenes = new Dictionary<int, SceneInfo>();
        static readonly List<Load> queue = new List<Load>();
        internal static readonly Dictionary<string, Action<Scene>> builders = new Dictionary<string, Action<Scene>>();
        static int nextHandle = 2;
        static int activeHandle;
        static int loadingHandle;

        static SceneManager()
        {
            Reset();
        }

        /// <summary>Fires after a scene has been activated and its objects created.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(activeHandle);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            Enqueue(sceneBuildIndex, mode, false);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            Enqueue(sceneBuildIndex, mode, true);

        internal static SceneInfo Info(int handle) => scenes.TryGetValue(handle, out SceneInfo info) ? info : null;

        /// <summary>The scene new objects join: the one being built, else the active one.</summary>
        internal static int CreationSceneHandle => loadingHandle != 0 ? loadingHandle : activeHandle;

        static AsyncOperation Enqueue(int buildIndex, LoadSceneMode mode, bool immediate, string requestedName = null)
        {
            List<string> list = ProjectSettings.Scenes;
            if (buildIndex < 0 || buildIndex >= list.Count)
            {
                Debug.LogError("Scene '" + (requestedName ?? buildIndex.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var load = new Load { op = new AsyncOperation(), name = list[buildIndex], buildIndex = buildIndex, mode = mode, immediate = immediate };
            queue.Add(load);
            return load.op;
        }

        /// <summary>End-of-frame step of the first queued load.</summary>
        internal static void AdvanceLoads()
        {
            if (queue.Count == 0)
            {
                return;
            }
            Load load = queue[0];
            if (load.op.progress < 0.9f && !load.immediate)
            {
                load.op.progress = 0.9f;
                return;
            }
            if (!load.op.allowSceneActivation && !load.immediate)
            {
                return;
            }
            queue.RemoveAt(0);
            Activate(load);
        }

        static void Activate(Load load)
        {
            if (load.mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.Objects.ToArray())
                {
                    if (!go.isDestroyed && go.transform.parent == null && go.sceneHandle != DontDestroyOnLoadHandle)
                    {
                        Lifecycle.DestroyNow(go);
                    }
                }
            }
            Scene scene = CreateScene(load.name, load.buildIndex);
            if (load.mode == LoadSceneMode.Single)
            {
                activeHandle = scene.handle;
            }
            if (builders.TryGetValue(load.name, out Action<Scene> build))
            {
                loadingHandle = scene.handle;
                try
                {
                    build(scene);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    loadingHandle = 0;
                }
            }
            if (sceneLoaded != null)
            {
                foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try
                    {
                        handler(scene, load.mode);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            load.op.Complete();
        }

        static Scene CreateScene(string name, int buildIndex)
        {
            int handle = nextHandle++;
            scenes[handle] = new SceneInfo { name = name, buildIndex = buildIndex };
            return new Scene(handle);
        }

        /// <summary>Forgets all scenes and loads; the first scene of the list becomes the active, empty scene.</summary>
        internal static void Reset()
        {
            scenes.Clear();
            queue.Clear();
            builders.Clear();
            sceneLoaded = null;
            loadingHandle = 0;
            scenes[DontDestroyOnLoadHandle] = new SceneInfo { name = "DontDestroyOnLoad", buildIndex = -1 };
            List<string> list = ProjectSettings.Scenes;
            activeHandle = CreateScene(list.Count > 0 ? list[0] : "", list.Count > 0 ? 0 : -1).handle;
        }
    }
}

// Stand-in engine internals (UnityEngine): the host API that drives the engine stand-in frame by frame.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What a host (test, example program) uses to run the engine: reset, run frames, register scene builders,
    /// feed input and application events, capture the log.
    /// Frame order: input and time advance; pending Start; fixed steps (FixedUpdate on all, then Physics2D.Step);
    /// Update; Invoke calls; coroutines; LateUpdate; WaitForEndOfFrame coroutines; end-of-frame Destroy; scene loads.
    /// </summary>
    public static class EngineHost
    {
        static string persistentDataPath;
        static bool inFrame;

        /// <summary>Every log message (Debug.Log*, exceptions caught in messages and coroutines).</summary>
        public static event Action<LogType, string> LogMessage;

        /// <summary>Whether Debug messages are also written to the console (default true).</summary>
        public static bool WriteLogToConsole { get; set; } = true;

        /// <summary>Folder of PlayerPrefs.json (default: env GAME_PERSISTENT_DATA_PATH, else ~/.local/share/platformer-game).</summary>
        public static string PersistentDataPath
        {
            get
            {
                if (persistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                    persistentDataPath = !string.IsNullOrEmpty(env)
                        ? env
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "platformer-game");
                }
                return persistentDataPath;
            }
            set
            {
                persistentDataPath = value;
                PlayerPrefs.Unload();
            }
        }

        /// <summary>
        /// Destroys every object (DontDestroyOnLoad ones too, with their OnDisable/OnDestroy), clears scenes, builders,
        /// sceneLoaded handlers, time, input, coroutines, invokes and asset caches, reseeds Random, reloads the settings and PlayerPrefs
        /// (from the file), and makes scene 0 of the settings' list the active, empty scene.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.isDestroyed && go.transform.parent == null)
                {
                    Lifecycle.DestroyNow(go);
                }
            }
            Engine.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Input.Reset();
            Application.isFocused = true;
            Application.internetReachability = NetworkReachability.NotReachable;
            Application.systemLanguage = SystemLanguage.English;
            Resources.ClearCache();
            ProjectSettings.Reload();
            Physics2D.ResetState();
            Random.Reset();
            PlayerPrefs.Unload();
            SceneManager.Reset();
            inFrame = false;
        }

        /// <summary>Runs one frame of <paramref name="deltaTime"/> seconds (unscaled).</summary>
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            if (inFrame)
            {
                throw new InvalidOperationException("RunFrame called from inside a frame.");
            }
            inFrame = true;
            try
            {
                Input.BeginFrame();
                Time.Advance(deltaTime);
                Lifecycle.RunStarts();
                while (Time.NextFixedStep())
                {
                    Time.inFixedStep = true;
                    try
                    {
                        Lifecycle.Broadcast("FixedUpdate");
                        Physics2D.Step(Time.fixedDeltaTime);
                    }
                    finally
                    {
                        Time.inFixedStep = false;
                    }
                }
                Lifecycle.Broadcast("Update");
                Invokes.Run();
                Coroutines.RunPhase();
                Lifecycle.Broadcast("LateUpdate");
                Coroutines.RunEndOfFrame();
                Lifecycle.ProcessDestroyQueue();
                SceneManager.AdvanceLoads();
                Engine.Compact();
            }
            finally
            {
                inFrame = false;
            }
        }

        public static void RunFrames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame(dt);
            }
        }

        /// <summary>Runs frames until <paramref name="seconds"/> of unscaled time have passed.</summary>
        public static void RunSeconds(float seconds, float dt = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            RunFrames(frames, dt);
        }

        /// <summary>Runs frames until the condition holds (checked before each frame); false if it never did within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float dt = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                RunFrame(dt);
            }
            return condition();
        }

        /// <summary>When the named scene activates, <paramref name="build"/> creates its objects (before sceneLoaded fires).</summary>
        public static void RegisterSceneBuilder(string sceneName, Action<Scene> build) => SceneManager.builders[sceneName] = build;

        /// <summary>The key goes down on the next frame (GetKeyDown that frame).</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>The key goes up on the next frame (so that pressing it again is a new GetKeyDown).</summary>
        public static void ReleaseKey(KeyCode key) => Input.Release(key);

        /// <summary>The touches of the next frame (they last that one frame).</summary>
        public static void SetTouches(params Touch[] touches) => Input.SetTouches(touches);

        /// <summary>Sends OnApplicationPause(paused) to the scripts of active objects.</summary>
        public static void SetApplicationPaused(bool paused) => Lifecycle.BroadcastToActive("OnApplicationPause", paused);

        /// <summary>Sets Application.isFocused and sends OnApplicationFocus(focused) to the scripts of active objects.</summary>
        public static void SetApplicationFocus(bool focused)
        {
            Application.isFocused = focused;
            Lifecycle.BroadcastToActive("OnApplicationFocus", focused);
        }

        /// <summary>Sets what Application.internetReachability reports (NotReachable after Reset).</summary>
        public static void SetInternetReachability(NetworkReachability reachability) => Application.internetReachability = reachability;

        /// <summary>Sets what Application.systemLanguage reports (English after Reset).</summary>
        public static void SetSystemLanguage(SystemLanguage language) => Application.systemLanguage = language;

        internal static void RaiseLog(LogType type, string message) => LogMessage?.Invoke(type, message);
    }
}

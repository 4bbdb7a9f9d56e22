// Stand-in for the Unity engine: keys, time, the log, the application and scene loading.
using System;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Space,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        RightControl,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>
    /// The keys held this frame; down and up come from the change since the last frame.
    /// </summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Host.held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Host.held.Contains(key) && !Host.previous.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !Host.held.Contains(key) && Host.previous.Contains(key);
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Host.FrameTime; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public class AsyncOperation
    {
        internal readonly int scene;

        internal AsyncOperation(int scene)
        {
            this.scene = scene;
        }

        /// <summary>
        /// The scene is built at the end of the first frame in which this is true.
        /// </summary>
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public int buildIndex;

        public string name
        {
            get { return Host.SceneName(buildIndex); }
        }
    }

    /// <summary>
    /// A load happens at the end of the frame and replaces every object of the old scene but those
    /// kept by DontDestroyOnLoad.
    /// </summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Host.activeScene };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Host.RequestLoad(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            Host.RequestLoad(Host.SceneIndex(sceneName));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation(Host.SceneIndex(sceneName));
            Host.loads.Add(operation);
            return operation;
        }
    }
}

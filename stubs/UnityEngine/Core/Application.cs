// Stand-in of the engine, written from the callers and the engine's documented behaviour.
using System;
using System.IO;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => Host.active;
        public static void LoadScene(string sceneName) => Host.RequestLoad(Host.SceneIndex(sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(sceneBuildIndex, null);
        internal static void Clear() => sceneLoaded = null;
        internal static void Loaded(Scene scene)
        {
            if (sceneLoaded != null)
                foreach (UnityAction<Scene, LoadSceneMode> a in sceneLoaded.GetInvocationList())
                    Host.Safe(() => a(scene, LoadSceneMode.Single));
        }
    }
}

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        internal static readonly RuntimePlatform desktop =
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static RuntimePlatform platform => Host.Platform;
        public static bool isEditor => false;
        public static string persistentDataPath => Directory.CreateDirectory(Host.PersistentDataPath).FullName;
        public static int loadedLevel => Host.active.buildIndex;
        public static void LoadLevel(int index) => SceneManager.LoadScene(index);
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        public static bool CanStreamedLevelBeLoaded(string levelName) => Host.SceneIndex(levelName) >= 0;
        /// <summary>
        /// Only logs the URL; Unity opens it with the system's default handler.
        /// </summary>
        public static void OpenURL(string url) => Host.Print("[url] " + url);
        public static void Quit() => Host.Quit();
        /// <summary>
        /// Always false and the callback never runs, even when the platform is iOS or Android,
        /// where Unity requests the identifier and calls back.
        /// </summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) => false;
    }
}

// Stand-in of the engine, written from the callers and the engine's documented behaviour.
// A desktop player: no headset is loaded; the editor's namespaces hold the build's scene list and one type so their usings compile.
using System.Linq;

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static string loadedDeviceName => "";
    }

    public static class VRDevice
    {
        public static string model => "";
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings { }
}

namespace UnityEditor
{
    // The build's scene list: the scenes the host registered, in build order, each enabled.
    public class EditorBuildSettingsScene
    {
        public string path;
        public bool enabled = true;
    }

    public static class EditorBuildSettings
    {
        public static EditorBuildSettingsScene[] scenes =>
            UnityEngine.Host.SceneNames().Select(n => new EditorBuildSettingsScene { path = "Assets/Scenes/" + n + ".unity" }).ToArray();
    }
}

namespace UnityEditor.SceneManagement
{
    public static class EditorSceneManager { }
}

// Stand-in of the engine, written from the callers and the engine's documented behaviour.
// A desktop player: no headset is loaded, and the editor's namespaces hold one type each so their usings compile.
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
    public static class EditorApplication { }
}

namespace UnityEditor.SceneManagement
{
    public static class EditorSceneManager { }
}

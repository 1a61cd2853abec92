// Stand-in of the engine, written from the callers and the engine's documented behaviour.
// The device is a desktop player without sensors: the host sets keys, the mouse and the orientation.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4
    }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> next = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static bool held, nextDown, nextUp, pressed, released;
        public static Vector3 mousePosition { get; internal set; }
        public static DeviceOrientation deviceOrientation { get; internal set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Compass compass { get; } = new Compass();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only button 0 is tracked, so any other button always gives false, unlike the engine,
        /// which reports each mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static bool GetMouseButton(int button) => button == 0 && held;

        internal static void BeginFrame()
        {
            down.UnionWith(next);
            next.Clear();
            (pressed, released, nextDown, nextUp) = (nextDown, nextUp, false, false);
        }

        internal static void EndFrame()
        {
            down.Clear();
            pressed = released = false;
        }

        internal static void Clear()
        {
            EndFrame();
            next.Clear();
            held = nextDown = nextUp = false;
            mousePosition = Vector3.zero;
            deviceOrientation = DeviceOrientation.Unknown;
        }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public float updateInterval { get; set; }
        /// <summary>
        /// The attitude is always the identity rotation and the heading below is always zero,
        /// unlike the engine on a device with sensors.
        /// </summary>
        public Quaternion attitude => Quaternion.identity;
    }

    public class Compass
    {
        public bool enabled { get; set; }
        public float magneticHeading => 0f;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 and the orientation at LandscapeLeft, unlike the
        /// engine, which reports the actual display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static ScreenOrientation orientation { get; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope => false;
        public static string deviceUniqueIdentifier { get; } =
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class GUI
    {
        // True on the frame a mouse press falls inside the rectangle; GUI coordinates run from the top.
        public static bool Button(Rect position, string text) =>
            Input.pressed && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
    }
}

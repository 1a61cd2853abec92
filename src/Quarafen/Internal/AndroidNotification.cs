/*
 * Posts a local Android notification by calling a static Java helper with the current Unity
 * activity, a running id, the text, a URL and the Unity activity class name, then disposes each
 * Java handle.
 */
using UnityEngine;

namespace Quarafen.Internal
{
    public class AndroidNotification : INotification
    {
        /// <summary>
        /// Shared by all instances and increased after each send, so each notification in a session
        /// gets a new id, starting at 0.
        /// </summary>
        static int UNIQUE_NOTIFICATION_ID = 0;

        #region INotification implementation
        public void SendNotification(string title, string message, string url)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            string unityClassName = "com.unity3d.player.UnityPlayerNativeActivity";
            AndroidJavaClass helperClass = new AndroidJavaClass("io.quarafen.notificationhelper.NotificationHelper");
            
            helperClass.CallStatic("SendNotification", activity, UNIQUE_NOTIFICATION_ID++, title, message, url, unityClassName);
            helperClass.Dispose();
            activity.Dispose();
            unityPlayer.Dispose();
        }
        #endregion
    }
}

/*
 * Chooses a notification backend once in Initialize and routes SendNotification to it, logging a
 * warning when none exists.
 */
using UnityEngine;

namespace Quarafen.Internal
{
    public static class PlatformServices
    {
        static INotification notificationService = null;
        public static void Initialize()
        {
            // Only Android has a notification service; elsewhere sending reports the platform unsupported.
            notificationService = Application.platform == RuntimePlatform.Android ? new AndroidNotification() : null;
        }

        public static void SendNotification(string title, string message, string url)
        {
            // Before Initialize runs the service is null, so every call only logs the warning.
            if (notificationService != null)
            {
                notificationService.SendNotification(title, message, url);
            }
            else
            {
                QuarafenLogger.LogExternalWarning("Current platform doesn't support local notifications");
            }
        }
    }
}

using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.SceneManagement;
#endif

namespace Quarafen.Internal
{
    public static class PlayerSceneCheck
    {
        const string dontShowAgainKey = "dontShowAgain";
        const string warningShownKey = "warningShown";

        public static bool DontShowAgain()
        {
            return PlayerPrefs.HasKey(dontShowAgainKey);
        }

        /// <summary>
        /// Warns at most once. It returns early when "dontShowAgain" exists at all, whatever its
        /// value, or when "warningShown" is 1. ResetWarning sets "warningShown" to 0 so the warning
        /// can show again.
        /// </summary>
        public static void CheckPlayerScene()
        {
            if (DontShowAgain()) {
                return;
            }

            if (PlayerPrefs.HasKey(warningShownKey) && PlayerPrefs.GetInt(warningShownKey) == 1) {
                return;
            }

            if (!CheckBuildSettings("QuarafenPlayer")) {
                ShowWarning();
            }
        }

        public static void ResetWarning()
        {
            PlayerPrefs.SetInt(warningShownKey, 0);
        }

        static void ShowWarning()
        {
            QuarafenLogger.LogExternalWarning("The QuarafenPlayer scene is not in the build settings. Add it to the scenes in the build so that interstitial ads can play.");
            PlayerPrefs.SetInt(warningShownKey, 1);
        }

        static bool CheckBuildSettings(string targetScene)
        {
#if UNITY_EDITOR
			return System.Array.Exists(EditorBuildSettings.scenes, s => s.enabled && s.path.EndsWith("/" + targetScene + ".unity"));
#else
			return Application.CanStreamedLevelBeLoaded(targetScene);
#endif
        }
    }
}

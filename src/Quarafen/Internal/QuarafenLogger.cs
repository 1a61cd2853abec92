namespace Quarafen.Internal {
	// Wrapper for debug logging, allows omitting debug messages in release build
	public class QuarafenLogger {
		const string STANDARD_PREFIX = "[Quarafen] ";
		const string DEVELOPER_PREFIX = "[QuarafenDev] ";
		const bool QUARAFEN_DEVELOPER_MODE = true;
		const bool DEBUG_MODE = false;

		public static void LogExternalInfo(string message) {
			message = STANDARD_PREFIX + message;
			#if UNITY_EDITOR
			UnityEngine.Debug.Log(message);
			#endif
			DebugUi.AddMessageToQueue(message);
		}

		public static void LogExternalWarning(string message) {
			message = STANDARD_PREFIX + message;
			#if UNITY_EDITOR
			UnityEngine.Debug.LogWarning(message);
			#endif
			DebugUi.AddMessageToQueue(message);
		}

		public static void LogExternalError(string message) {
			message = STANDARD_PREFIX + message;
			#if UNITY_EDITOR
			UnityEngine.Debug.LogError(message);
			#endif
			DebugUi.AddMessageToQueue(message);
		}

		public static void DebugLog(string message){
		}

		// for development purposes only. not intended for final users.
		public static void LogInternalInfo(string message)
		{
			message = DEVELOPER_PREFIX + message;
			#if UNITY_EDITOR
			UnityEngine.Debug.Log(message);
			#endif
			DebugUi.AddMessageToQueue(message);
		}

		public static void LogInternalWarning(string message) {
			message = DEVELOPER_PREFIX + message;
			#if UNITY_EDITOR
			UnityEngine.Debug.LogWarning(message);
			#endif
			DebugUi.AddMessageToQueue(message);
		}

		public static void LogInternalError(string message) {
			message = DEVELOPER_PREFIX + message;
			#if UNITY_EDITOR
			UnityEngine.Debug.LogError(message);
			#endif
			DebugUi.AddMessageToQueue(message);
		}
	}
}

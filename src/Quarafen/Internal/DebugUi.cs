using System.Collections.Concurrent;
using UnityEngine;

namespace Quarafen.Internal
{
    /// <summary>
    /// The SDK's on-screen log. Messages come from any thread (BackgroundLoad logs from its own)
    /// and are shown from Update on the main thread; here the screen is the engine's log.
    /// </summary>
    public class DebugUi : MonoBehaviour
    {
        static readonly ConcurrentQueue<string> messages = new ConcurrentQueue<string>();

        public static void AddMessageToQueue(string message)
        {
            messages.Enqueue(message);
        }

        void Update()
        {
            string message;
            while (messages.TryDequeue(out message))
            {
                Debug.Log(message);
            }
        }
    }
}

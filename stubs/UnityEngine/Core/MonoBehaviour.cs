// Stand-in of the engine, written from the callers and the engine's documented behaviour.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Host.StopRoutines(this, co => co == routine);
        public void StopAllCoroutines() => Host.StopRoutines(this);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.timers.Add(new Host.Timer { mb = this, name = methodName, due = Time.now + time, rate = repeatRate });
        public void CancelInvoke() => Host.timers.RemoveAll(t => ReferenceEquals(t.mb, this));
        public bool IsInvoking(string methodName) => Host.timers.Exists(t => ReferenceEquals(t.mb, this) && t.name == methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
        internal Coroutine waiter;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

// Stand-in of the engine, written from the callers and the engine's documented behaviour.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public bool useGUILayout = true;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Host.Method(GetType(), methodName, value != null);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Host.StartRoutine(this, Host.Call(this, m, value) as IEnumerator, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Host.StopRoutines(this, c => ReferenceEquals(c.routine, routine));
        public void StopCoroutine(Coroutine routine) => Host.StopRoutines(this, c => ReferenceEquals(c, routine));
        public void StopCoroutine(string methodName) => Host.StopRoutines(this, c => c.method == methodName);
        public void StopAllCoroutines() => Host.StopRoutines(this);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.timers.Add(new Host.Timer { mb = this, name = methodName, due = Time.now + time, rate = repeatRate });
        public void CancelInvoke() => Host.timers.RemoveAll(t => ReferenceEquals(t.mb, this));
        public void CancelInvoke(string methodName) => Host.timers.RemoveAll(t => ReferenceEquals(t.mb, this) && t.name == methodName);
        public bool IsInvoking() => Host.timers.Exists(t => ReferenceEquals(t.mb, this));
        public bool IsInvoking(string methodName) => Host.timers.Exists(t => ReferenceEquals(t.mb, this) && t.name == methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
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

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

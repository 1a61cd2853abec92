// Stand-in of the engine, written from the callers and the engine's documented behaviour.
// Host: not the engine's API; the example and the tests drive the frame loop, scenes and input through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class Timer
        {
            internal MonoBehaviour mb;
            internal string name;
            internal double due;
            internal float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static int defer;
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly HashSet<string> thrown = new HashSet<string>();
        static int pending = -1;
        internal static Scene active;
        static Stopwatch clock;
        static long paced;

        public static readonly List<string> Log = new List<string>();
        public static event Action OnFrame;
        public static bool Echo = true;
        public static bool Paced;
        public static bool QuitRequested { get; private set; }
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "engine-standin", "persistent");
        // The device the player runs on: a desktop player unless the host says otherwise.
        public static RuntimePlatform Platform = Application.desktop;

        public static void Print(string line)
        {
            lock (Log)
            {
                Log.Add(line);
                if (Echo) Console.Out.WriteLine(line);
            }
        }

        /// <summary>
        /// Each distinct exception type and message is printed only once until Reset clears the
        /// set, unlike the engine, which logs every exception it is given.
        /// </summary>
        internal static void LogException(Exception e)
        {
            var line = "Exception: " + e.GetType().Name + ": " + e.Message;
            lock (thrown)
                if (!thrown.Add(line)) return;
            Print(line);
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static IEnumerable<string> SceneNames() => scenes.Select(s => s.name);

        internal static void RequestLoad(int index, string name)
        {
            if (index < 0 || index >= scenes.Count)
                Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
            else pending = index;
        }

        public static void LoadFirst(string nameOrNull)
        {
            int i = nameOrNull == null ? 0 : SceneIndex(nameOrNull);
            if (i < 0 || i >= scenes.Count) throw new ArgumentException("No scene " + (nameOrNull ?? "at build index 0"));
            Load(i);
        }

        static void Load(int i)
        {
            pending = -1;
            foreach (var g in objects.ToArray())
                if (!g.dead && g.transform.parent is null && !g.keep) Kill(g);
            Sweep();
            active = new Scene(scenes[i].name, i);
            Print("[scene] Loaded " + scenes[i].name);
            defer++;
            try { scenes[i].build(); }
            catch (Exception e) { LogException(e); }
            finally { defer--; }
            WakeAll();
            SceneManager.Loaded(active);
        }

        public static void Step()
        {
            if (!Paced && mark.Value != Thread.CurrentThread) mark.Value = Thread.CurrentThread;
            Time.frames++;
            Time.now += Time.deltaTime;
            Time.unscaled += Time.unscaledDeltaTime;
            Input.BeginFrame();
            if (OnFrame != null)
                foreach (Action a in OnFrame.GetInvocationList()) Safe(a);
            for (int i = 0; i < behaviours.Count; i++)
            {
                var mb = behaviours[i];
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    if (Message(mb, "Start") is IEnumerator e) StartRoutine(mb, e);
                }
            }
            Each("Update");
            foreach (var co in routines.ToArray())
                if (!co.done && co.frame < Time.frames && Ready(co)) Advance(co);
            foreach (var t in timers.ToArray())
            {
                if (!timers.Contains(t) || Time.now + 1e-6 < t.due) continue;
                if (t.rate > 0) t.due += t.rate;
                else timers.Remove(t);
                var m = Method(t.mb.GetType(), t.name, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + t.mb.GetType().Name + "." + t.name + " couldn't be called.");
                else Call(t.mb, m, null);
            }
            Each("LateUpdate");
            Each("OnGUI");
            foreach (var co in routines.ToArray())
                if (!co.done && co.wait is WaitForEndOfFrame) Advance(co);
            for (int i; (i = destroys.FindIndex(d => d.due <= Time.now + 1e-6)) >= 0;)
            {
                var o = destroys[i].obj;
                destroys.RemoveAt(i);
                Kill(o);
            }
            Sweep();
            if (pending >= 0) Load(pending);
            Input.EndFrame();
            if (!Paced)
            {
                clock = null;
                Settle();
            }
            else if (clock == null) (clock, paced) = (Stopwatch.StartNew(), 0);
            else
            {
                double ahead = ++paced / 60.0 - clock.Elapsed.TotalSeconds;
                if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
                else if (ahead < -0.25) (clock, paced) = (Stopwatch.StartNew(), 0);
            }
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds * 60); n > 0 && !QuitRequested; n--) Step();
        }

        static void Each(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.live && mb.started) Message(mb, message);
        }

        static void Sweep()
        {
            objects.RemoveAll(g => g.dead);
            behaviours.RemoveAll(b => b.dead);
            routines.RemoveAll(c => c.done);
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray())
                if (g.transform.parent is null) Kill(g);
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            timers.Clear();
            destroys.Clear();
            scenes.Clear();
            SceneManager.Clear();
            pending = -1;
            active = default;
            Time.now = Time.unscaled = 0;
            Time.frames = 0;
            PlayerPrefs.DeleteAll();
            Input.Clear();
            lock (Log) Log.Clear();
            lock (thrown) thrown.Clear();
            Paced = false;
            QuitRequested = false;
            Platform = Application.desktop;
        }

        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Broadcast("OnApplicationQuit", null);
            Settle();
        }

        // Unpaced, a frame ends once the web requests and the other threads' work that scripts started (a download
        // thread, its callbacks) are done, so the network looks instant; at most 10 s, then frames go on. Quitting
        // waits for the requests too, so the last events go out.
        internal static int requests;
        static int working, changes, seen;
        static bool stalled;
        [ThreadStatic] static bool counted;
        static readonly AsyncLocal<Thread> mark = new AsyncLocal<Thread>(e =>
        {
            bool on = e.CurrentValue != null && e.CurrentValue != Thread.CurrentThread;
            if (on == counted) return;
            counted = on;
            Interlocked.Add(ref working, on ? 1 : -1);
            Interlocked.Increment(ref changes);
        });

        static void Settle()
        {
            for (var t = Stopwatch.StartNew(); requests > 0 || working > 0 || ThreadPool.PendingWorkItemCount > 0 || changes != seen;)
            {
                if (stalled || t.ElapsedMilliseconds > 10000)
                {
                    stalled = true;
                    return;
                }
                seen = changes;
                Thread.Sleep(1);
            }
            stalled = false;
        }

        static void Broadcast(string message, object arg)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.dead && mb.gameObject.activeInHierarchy) Message(mb, message, arg);
        }

        public static void PressKey(KeyCode key) => Input.next.Add(key);
        public static void SetMouse(Vector2 screenPos, bool held)
        {
            Input.mousePosition = screenPos;
            if (held && !Input.held) Input.nextDown = true;
            if (!held && Input.held) Input.nextUp = true;
            Input.held = held;
        }
        public static void SetOrientation(DeviceOrientation orientation) => Input.deviceOrientation = orientation;

        internal static void RefreshTree(GameObject g)
        {
            if (defer > 0) return;
            var l = new List<GameObject>();
            g.Tree(l);
            foreach (var x in l)
                foreach (var c in x.components.ToArray()) c.Refresh();
        }

        internal static void WakeAll()
        {
            if (defer > 0) return;
            foreach (var g in objects.ToArray())
                foreach (var c in g.components.ToArray()) c.Refresh();
        }

        internal static void Kill(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                if (g.dying) return;
                var all = new List<GameObject>();
                g.Tree(all);
                foreach (var x in all) x.dying = true;
                foreach (var x in all)
                    foreach (var c in x.components.ToArray()) c.Refresh();
                foreach (var x in all)
                    foreach (var c in x.components.ToArray()) Gone(c);
                g.transform.p?.children.Remove(g.transform);
                g.transform.p = null;
                foreach (var x in all) x.dead = true;
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c.dying) return;
                c.dying = true;
                c.Refresh();
                Gone(c);
                c.go.components.Remove(c);
            }
            else o.dead = true;
        }

        static void Gone(Component c)
        {
            c.dying = true;
            if (c.awoken && c is MonoBehaviour mb) Message(mb, "OnDestroy");
            Safe(c.OnEngineDestroy);
            c.dead = true;
            timers.RemoveAll(t => ReferenceEquals(t.mb, c));
        }

        // Engine messages are found by name, public or not, on the script's class and its bases.
        internal static MethodInfo Method(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            lock (methods)
            {
                if (methods.TryGetValue(key, out var found)) return found;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                            && (found == null || m.GetParameters().Length == (withArg ? 1 : 0)))
                            found = m;
                return methods[key] = found;
            }
        }

        internal static object Message(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Method(mb.GetType(), name, arg != null);
            return m == null ? null : Call(mb, m, arg);
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    if (arg == null) arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
                    else if (!pt.IsInstanceOfType(arg))
                        arg = pt.IsEnum ? Enum.Parse(pt, arg.ToString()) : Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture);
                    args = new[] { arg };
                }
                return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb?.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour mb, Predicate<Coroutine> which = null)
        {
            foreach (var co in routines)
                if (ReferenceEquals(co.owner, mb) && (which == null || which(co))) co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            try
            {
                switch (co.wait)
                {
                    case Coroutine _:
                    case WaitForEndOfFrame _: return false;
                    case WaitForSeconds _: return Time.now + 1e-6 >= co.until;
                    case CustomYieldInstruction c: return !c.keepWaiting;
                    case AsyncOperation a: return a.isDone;
                    default: return true;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                Finish(co);
                return false;
            }
        }

        static void Advance(Coroutine co)
        {
            bool more;
            co.wait = null;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (co.done) return;
            if (!more)
            {
                Finish(co);
                return;
            }
            object y = co.routine.Current;
            co.frame = Time.frames;
            if (y is IEnumerator n && !(y is CustomYieldInstruction)) y = StartRoutine(co.owner, n);
            if (y is Coroutine c)
            {
                if (c.done) y = null;
                else c.waiter = co;
            }
            if (y is WaitForSeconds w) co.until = Time.now + w.seconds;
            co.wait = y;
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            var w = co.waiter;
            co.waiter = null;
            if (w != null && !w.done) Advance(w);
        }
    }

    public static class Time
    {
        internal static double now, unscaled;
        internal static int frames;
        /// <summary>
        /// The time scale is fixed at 1 and cannot be set, unlike the engine, where scripts can
        /// slow down or pause time with it.
        /// </summary>
        public static float timeScale { get; } = 1f;
        /// <summary>
        /// Each frame counts as exactly one sixtieth of a second, unlike the engine, which measures
        /// how long the previous frame really took.
        /// </summary>
        public static float deltaTime => timeScale / 60f;
        public static float unscaledDeltaTime => 1f / 60f;
        public static float time => (float)now;
        public static float unscaledTime => (float)unscaled;
        public static int frameCount => frames;
    }
}

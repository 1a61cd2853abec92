// Stand-in of the engine's Android Java bridge, written from the callers and the engine's documented behaviour.
// A plain device: each call is logged; a MediaPlayer object plays a blank 10 s placeholder in engine time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct jvalue
    {
        public IntPtr l;
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        // The text of a java.lang.String or an android.net.Uri.
        internal string value;
        MediaPlayer media;

        public AndroidJavaObject(string className, params object[] args) : this(className)
        {
            AndroidJNI.Log(this.className, "<init>", args);
            if (this.className == "android.media.MediaPlayer") media = new MediaPlayer(this);
            if (this.className == "java.lang.String" && args.Length == 1) value = args[0] as string;
        }

        internal AndroidJavaObject(string className)
        {
            this.className = className.Replace('/', '.');
        }

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        // The media player's position is read every frame: left out of the log.
        public T Call<T>(string methodName, params object[] args)
        {
            if (media == null || methodName != "getCurrentPosition") AndroidJNI.Log(className, methodName, args);
            return Result<T>(media != null ? media.Call(methodName, args) : null);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            CallStatic<object>(methodName, args);
        }

        // Uri.parse gives a Uri of the text it parses.
        public T CallStatic<T>(string methodName, params object[] args)
        {
            AndroidJNI.Log(className, methodName, args);
            if (className == "android.net.Uri" && methodName == "parse" && args.Length == 1 && args[0] is AndroidJavaObject text)
                return Result<T>(new AndroidJavaObject(className) { value = text.value });
            return Result<T>(null);
        }

        public T GetStatic<T>(string fieldName)
        {
            Host.Print("[java] " + className + "." + fieldName);
            // Every static field reads as zero, false, null or a new object here, while Unity
            // reads the Java field's value.
            return Result<T>(null);
        }

        // Frees the Java reference: nothing to free here.
        public void Dispose()
        {
        }

        public IntPtr GetRawObject()
        {
            // Unity gives the JNI reference; here it is an index into AndroidJNI's handle list
            // plus one, usable only by this stub's AndroidJNI calls.
            return AndroidJNI.Handle(this);
        }

        public IntPtr GetRawClass()
        {
            return AndroidJNI.Handle(className);
        }

        // Numbers are 0, bools false, strings null; an object result is a new stand-in object.
        static T Result<T>(object value)
        {
            if (value is T t) return t;
            if (value != null) return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            // An object result is never null here, whereas Unity gives null when the Java method
            // returns null.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public class AndroidJavaProxy
    {
        internal readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        // Java calls the interface method: here the C# method of that name, public or not.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(this, args) as AndroidJavaObject;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }

    public static class AndroidJNI
    {
        static readonly List<object> handles = new List<object>();

        public static IntPtr GetMethodID(IntPtr clazz, string name, string sig)
        {
            // Class and signature are ignored, so one name gives one ID in any class; Unity looks
            // the method up by class, name and signature.
            return Handle(name);
        }

        public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            var target = (AndroidJavaObject)handles[(int)obj - 1];
            // The method is only logged, not run; Unity calls it on the Java object.
            Log(target.className, (string)handles[(int)methodID - 1], args.Select(a => (object)a.l).ToArray());
        }

        internal static IntPtr Handle(object o)
        {
            int i = handles.IndexOf(o);
            if (i < 0)
            {
                handles.Add(o);
                i = handles.Count - 1;
            }
            return (IntPtr)(i + 1);
        }

        internal static void Log(string className, string method, object[] args)
        {
            Host.Print("[java] " + className + "." + method + "(" + string.Join(", ", args.Select(Format)) + ")");
        }

        static string Format(object a)
        {
            if (a == null) return "null";
            if (a is string) return "\"" + a + "\"";
            if (a is AndroidJavaObject o) return o.value != null ? o.className + "(\"" + o.value + "\")" : o.className;
            if (a is AndroidJavaProxy p) return p.javaInterface;
            return Convert.ToString(a, CultureInfo.InvariantCulture);
        }
    }

    // android.media.MediaPlayer playing a blank placeholder of fixed length in engine time.
    class MediaPlayer
    {
        const int Duration = 10000;
        readonly AndroidJavaObject owner;
        AndroidJavaProxy onCompletion, onPrepared;
        bool playing, looping, ticking;
        float pos, since;

        public MediaPlayer(AndroidJavaObject owner)
        {
            this.owner = owner;
        }

        int Position
        {
            get { return (int)Mathf.Min(Duration, playing ? pos + (Time.time - since) * 1000 : pos); }
        }

        public object Call(string method, object[] args)
        {
            switch (method)
            {
                case "prepareAsync":
                    // onPrepared runs at once inside this call; on Android, prepareAsync returns
                    // first and the listener fires later.
                    if (onPrepared != null) onPrepared.Invoke("onPrepared", new object[] { owner });
                    break;
                case "setOnPreparedListener":
                    onPrepared = (AndroidJavaProxy)args[0];
                    break;
                case "setOnCompletionListener":
                    onCompletion = (AndroidJavaProxy)args[0];
                    break;
                case "setLooping":
                    looping = (bool)args[0];
                    break;
                case "start":
                    if (playing) break;
                    if (pos >= Duration) pos = 0;
                    playing = true;
                    since = Time.time;
                    if (!ticking) Host.OnFrame += Tick;
                    ticking = true;
                    break;
                case "pause":
                    pos = Position;
                    playing = false;
                    break;
                case "seekTo":
                    pos = Convert.ToInt32(args[0]);
                    since = Time.time;
                    break;
                case "stop":
                // Each of these only rewinds here; on Android, stop needs a new prepare before
                // start, and release ends the player.
                case "release":
                case "reset":
                    playing = false;
                    pos = 0;
                    break;
                case "getDuration":
                    return Duration;
                case "getCurrentPosition":
                    return Position;
                case "isPlaying":
                    return playing;
            }
            return null;
        }

        void Tick()
        {
            if (!playing)
            {
                Host.OnFrame -= Tick;
                ticking = false;
            }
            else if (Position >= Duration)
            {
                pos = Duration;
                since = Time.time;
                playing = looping;
                if (looping) pos = 0;
                if (!looping && onCompletion != null)
                {
                    try
                    {
                        onCompletion.Invoke("onCompletion", new object[] { owner });
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}

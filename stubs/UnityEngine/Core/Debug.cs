// Stand-in of the engine, written from the callers and the engine's documented behaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();
        public static void Log(object message) => Host.Print(Text(message));
        public static void LogWarning(object message) => Host.Print("Warning: " + Text(message));
        public static void LogError(object message) => Host.Print("Error: " + Text(message));
        public static void LogException(Exception exception) => Host.LogException(exception);
        /// <summary>
        /// Draws nothing in this stub, unlike the engine's editor, which shows the line in the
        /// Scene view for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Preferences live only in this in-memory dictionary and are lost when the process ends,
        /// unlike the engine, which stores them on disk between sessions.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    // Public fields of [Serializable] classes (not properties, not [NonSerialized] fields), as the engine writes them.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions plain = Options(false), pretty = Options(true);

        static JsonSerializerOptions Options(bool indent) => new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = indent,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        /// <summary>
        /// Keeps only public fields, so private fields marked [SerializeField] are left out of the
        /// JSON, unlike the engine, which writes them too.
        /// </summary>
        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo f) || f.IsDefined(typeof(NonSerializedAttribute))) info.Properties.RemoveAt(i);
        }

        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, plain);
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public abstract class PropertyAttribute : Attribute { }

    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order = 0) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }
}

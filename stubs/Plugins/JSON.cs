// Stand-in of the SimpleJSON plug-in's API, written from its callers; System.Text.Json reads and writes the text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class JSON {
    // Throws when the text is not JSON.
    public static JSONNode Parse(string aJSON) {
        using (JsonDocument doc = JsonDocument.Parse(aJSON)) {
            return From(doc.RootElement);
        }
    }

    static JSONNode From(JsonElement e) {
        switch (e.ValueKind) {
            case JsonValueKind.Object:
                JSONClass c = new JSONClass();
                foreach (JsonProperty p in e.EnumerateObject()) {
                    c[p.Name] = From(p.Value);
                }
                return c;
            case JsonValueKind.Array:
                JSONArray a = new JSONArray();
                foreach (JsonElement item in e.EnumerateArray()) {
                    a.Add(From(item));
                }
                return a;
            case JsonValueKind.String: return new JSONData(e.GetString());
            case JsonValueKind.Number: return new JSONData(e.GetRawText(), JsonValueKind.Number);
            case JsonValueKind.True: return new JSONData(true);
            case JsonValueKind.False: return new JSONData(false);
            default: return new JSONData(null);
        }
    }
}

public abstract class JSONNode {
    public virtual JSONNode this[string aKey] { get { return null; } set { } }
    public virtual string Value { get { return ""; } set { } }

    public virtual bool AsBool {
        get { return bool.TryParse(Value, out bool v) ? v : !string.IsNullOrEmpty(Value); }
        set { Value = value ? "true" : "false"; }
    }

    internal abstract void Write(Utf8JsonWriter w);

    public override string ToString() {
        MemoryStream ms = new MemoryStream();
        using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
            Write(w);
        }
        return Encoding.UTF8.GetString(ms.ToArray());
    }

    // A missing key and a JSON null count as null.
    static bool IsNull(object n) => n == null || n is JSONLazyCreator || (n is JSONData d && d.Value == null);

    public static implicit operator JSONNode(string s) => new JSONData(s);
    public static implicit operator string(JSONNode d) => d == null ? null : d.Value;

    public static bool operator ==(JSONNode a, object b) {
        if (ReferenceEquals(a, b)) {
            return true;
        }
        bool aNull = IsNull(a), bNull = IsNull(b);
        if (aNull || bNull) {
            return aNull && bNull;
        }
        // Here a JSONData equals a string holding the same text; SimpleJSON's operator compares by
        // reference, so the same test is false there.
        return b is string s && a is JSONData && a.Value == s;
    }
    public static bool operator !=(JSONNode a, object b) => !(a == b);
    public override bool Equals(object obj) => this == obj;
    public override int GetHashCode() => base.GetHashCode();
}

public class JSONData : JSONNode {
    string data;
    JsonValueKind kind;

    public JSONData(string aData) { Value = aData; }
    public JSONData(bool aData) { AsBool = aData; }
    internal JSONData(string aData, JsonValueKind aKind) { data = aData; kind = aKind; }

    public override string Value {
        get { return data; }
        set { data = value; kind = value == null ? JsonValueKind.Null : JsonValueKind.String; }
    }

    public override bool AsBool {
        set { data = value ? "true" : "false"; kind = value ? JsonValueKind.True : JsonValueKind.False; }
    }

    internal override void Write(Utf8JsonWriter w) {
        switch (kind) {
            case JsonValueKind.String: w.WriteStringValue(data); break;
            case JsonValueKind.Number: w.WriteRawValue(data); break;
            case JsonValueKind.True:
            case JsonValueKind.False: w.WriteBooleanValue(kind == JsonValueKind.True); break;
            default: w.WriteNullValue(); break;
        }
    }
}

public class JSONClass : JSONNode {
    readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

    public override JSONNode this[string aKey] {
        get { return dict.TryGetValue(aKey, out JSONNode n) ? n : new JSONLazyCreator(this, aKey); }
        set { dict[aKey] = value ?? new JSONData(null); }
    }

    internal override void Write(Utf8JsonWriter w) {
        w.WriteStartObject();
        foreach (KeyValuePair<string, JSONNode> p in dict) {
            w.WritePropertyName(p.Key);
            p.Value.Write(w);
        }
        w.WriteEndObject();
    }
}

public class JSONArray : JSONNode {
    readonly List<JSONNode> list = new List<JSONNode>();

    public void Add(JSONNode aItem) { list.Add(aItem ?? new JSONData(null)); }

    internal override void Write(Utf8JsonWriter w) {
        w.WriteStartArray();
        foreach (JSONNode n in list) {
            n.Write(w);
        }
        w.WriteEndArray();
    }
}

// What a missing key gives: it equals null, turns into a null string, and a value assigned
// through it adds the key to its parent. Reading its Value throws.
class JSONLazyCreator : JSONNode {
    readonly JSONNode parent;
    readonly string key;

    public JSONLazyCreator(JSONNode aParent, string aKey) { parent = aParent; key = aKey; }

    public override string Value {
        get { throw new KeyNotFoundException("No value for the key \"" + key + "\""); }
        set { parent[key] = new JSONData(value); }
    }

    public override bool AsBool {
        get { return false; }
        set { parent[key] = new JSONData(value); }
    }

    internal override void Write(Utf8JsonWriter w) { w.WriteNullValue(); }
}

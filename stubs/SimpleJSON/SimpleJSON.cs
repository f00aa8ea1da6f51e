// Stands in for SimpleJSON, the JSON node library (JSONNode, JSONArray, JSONObject); src keeps only
// its JSON.Parse front. Built on System.Text.Json. Called members only.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        // A missing key or index reads as a lazy null node: Value "", AsInt 0, == null.
        public virtual JSONNode this[string key] { get { return new JSONLazy(); } }
        public virtual JSONNode this[int index] { get { return new JSONLazy(); } }

        // Text of a string, number or bool; "" for the rest.
        public virtual string Value { get { return ""; } }

        public virtual int AsInt
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }

        public virtual bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b)) return b;
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
            }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        internal abstract void Write(Utf8JsonWriter w);

        public override string ToString()
        {
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    Write(w);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>Null for empty or malformed text.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            try
            {
                var opts = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
                using (var doc = JsonDocument.Parse(aJSON, opts))
                    return From(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JSONObject();
                    foreach (var p in e.EnumerateObject()) o.Add(p.Name, From(p.Value));
                    return o;
                case JsonValueKind.Array:
                    var a = new JSONArray();
                    foreach (var item in e.EnumerateArray()) a.Add(From(item));
                    return a;
                case JsonValueKind.String: return new JSONString(e.GetString());
                case JsonValueKind.Number: return new JSONNumber(e.GetRawText());
                case JsonValueKind.True: return new JSONBool(true);
                case JsonValueKind.False: return new JSONBool(false);
                default: return new JSONNull();
            }
        }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)new JSONNull() : new JSONString(s); }
        public static implicit operator JSONNode(float f) { return new JSONNumber(f.ToString("R", CultureInfo.InvariantCulture)); }

        private static bool IsNull(object o) { return o is null || o is JSONLazy || o is JSONNull; }
        public static bool operator ==(JSONNode a, object b) { return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b)); }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return IsNull(this) ? 0 : base.GetHashCode(); }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : new JSONLazy(); }
        }

        public int Count { get { return list.Count; } }

        public void Add(JSONNode item) { list.Add(item ?? new JSONNull()); }

        public IEnumerator<JSONNode> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartArray();
            foreach (var item in list) item.Write(w);
            w.WriteEndArray();
        }
    }

    public class JSONObject : JSONNode
    {
        // Kept in insertion order; adding an existing key replaces its value.
        private readonly List<KeyValuePair<string, JSONNode>> pairs = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string key]
        {
            get
            {
                foreach (var p in pairs)
                    if (p.Key == key) return p.Value;
                return new JSONLazy();
            }
        }

        public void Add(string key, JSONNode item)
        {
            var entry = new KeyValuePair<string, JSONNode>(key, item ?? new JSONNull());
            int i = pairs.FindIndex(p => p.Key == key);
            if (i >= 0) pairs[i] = entry; else pairs.Add(entry);
        }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (var p in pairs)
            {
                w.WritePropertyName(p.Key);
                p.Value.Write(w);
            }
            w.WriteEndObject();
        }
    }

    internal class JSONString : JSONNode
    {
        private readonly string value;
        public JSONString(string value) { this.value = value; }
        public override string Value { get { return value; } }
        internal override void Write(Utf8JsonWriter w) { w.WriteStringValue(value); }
    }

    internal class JSONNumber : JSONNode
    {
        private readonly string text; // the number as written in JSON
        public JSONNumber(string text) { this.text = text; }
        /// <summary>
        /// The text is kept exactly as written, so 1.50 reads as "1.50" and 1e3 as "1e3";
        /// SimpleJSON stores numbers as a double and gives back "1.5" and "1000".
        /// </summary>
        public override string Value { get { return text; } }
        internal override void Write(Utf8JsonWriter w) { w.WriteRawValue(text); }
    }

    internal class JSONBool : JSONNode
    {
        private readonly bool value;
        public JSONBool(bool value) { this.value = value; }
        public override string Value { get { return value ? "true" : "false"; } }
        internal override void Write(Utf8JsonWriter w) { w.WriteBooleanValue(value); }
    }

    /// <summary>
    /// A JSON null reads as "" here because Value is not overridden, whereas SimpleJSON's JSONNull
    /// gives "null".
    /// </summary>
    internal class JSONNull : JSONNode
    {
        internal override void Write(Utf8JsonWriter w) { w.WriteNullValue(); }
    }

    // What a missing key or index reads as; AsArray gives a new empty array so Count is 0.
    internal class JSONLazy : JSONNode
    {
        public override JSONArray AsArray { get { return new JSONArray(); } }
        internal override void Write(Utf8JsonWriter w) { w.WriteNullValue(); }
    }
}

// Stand-in of fastJSON.JSON for running the game's scripts outside Unity (not fastJSON's code); hands on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace fastJSON
{
    /// <summary>
    /// Parse builds dictionaries, lists, strings, longs, doubles, bools and nulls through
    /// System.Text.Json, accepting comments and trailing commas. ToJSON writes any object
    /// recursively by its runtime type, with relaxed escaping so non-ASCII text is written as it
    /// is.
    /// </summary>
    public class JSON
    {
        public static readonly JSON Instance = new JSON();

        // objects → Dictionary<string, object>, arrays → List<object>, integers → long, other numbers → double
        public object Parse(string json)
        {
            using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                return ToObject(doc.RootElement);
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = ToObject(p.Value);
                    return d;
                case JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (var i in e.EnumerateArray()) l.Add(ToObject(i));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out var n) ? (object)n : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        // dictionaries, lists/arrays, primitives, enums (by name) and plain objects (public read-write properties and public fields)
        public string ToJSON(object obj)
        {
            var ms = new System.IO.MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        static void Write(Utf8JsonWriter w, object o)
        {
            switch (o)
            {
                case null: case DBNull _: w.WriteNullValue(); return;
                case string s: w.WriteStringValue(s); return;
                case char c: w.WriteStringValue(c.ToString()); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Enum en: w.WriteStringValue(en.ToString()); return;
                case DateTime dt: w.WriteStringValue(dt.ToString("yyyy-MM-dd HH:mm:ss")); return;
                case float f: w.WriteNumberValue(f); return;
                case double db: w.WriteNumberValue(db); return;
                case decimal m: w.WriteNumberValue(m); return;
                case ulong ul: w.WriteNumberValue(ul); return;
                case sbyte or byte or short or ushort or int or uint or long: w.WriteNumberValue(Convert.ToInt64(o)); return;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry kv in dict) { w.WritePropertyName(Convert.ToString(kv.Key)); Write(w, kv.Value); }
                    w.WriteEndObject();
                    return;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (var i in list) Write(w, i);
                    w.WriteEndArray();
                    return;
            }
            w.WriteStartObject();
            foreach (var p in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && !typeof(Delegate).IsAssignableFrom(p.PropertyType))
                { w.WritePropertyName(p.Name); Write(w, p.GetValue(o)); }
            foreach (var f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) { w.WritePropertyName(f.Name); Write(w, f.GetValue(o)); }
            w.WriteEndObject();
        }
    }
}

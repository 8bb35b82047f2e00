// Stand-in for the BestHTTP plugin's Json (BestHTTP.JSON): text to Dictionary<string, object>/List<object>/double/string/bool/null and back, on System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace BestHTTP.JSON
{
    public static class Json
    {
        /// <summary>The value of the JSON text, or null when it is not valid JSON.</summary>
        public static object Decode(string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var map = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) map[p.Name] = ToObject(p.Value);
                    return map;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in e.EnumerateArray()) list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        /// <summary>JSON text for dictionaries (objects), lists (arrays), strings, numbers, booleans and null; other values as their text.</summary>
        public static string Encode(object json)
        {
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    Write(w, json);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null) { w.WriteNullValue(); return; }
            if (value is string) { w.WriteStringValue((string)value); return; }
            if (value is char) { w.WriteStringValue(value.ToString()); return; }
            if (value is bool) { w.WriteBooleanValue((bool)value); return; }
            if (value is IDictionary)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry p in (IDictionary)value) { w.WritePropertyName(Convert.ToString(p.Key, CultureInfo.InvariantCulture)); Write(w, p.Value); }
                w.WriteEndObject();
                return;
            }
            if (value is IEnumerable)
            {
                w.WriteStartArray();
                foreach (var item in (IEnumerable)value) Write(w, item);
                w.WriteEndArray();
                return;
            }
            if (value is Enum) { w.WriteStringValue(value.ToString()); return; }
            if (value is IConvertible && value.GetType().IsPrimitive || value is decimal)
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNullValue(); else w.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                return;
            }
            w.WriteStringValue(value.ToString());
        }
    }
}

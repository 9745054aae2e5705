// Replacement for the Boomlagoon JSON library (namespace Boomlagoon.JSON), written from what the
// game's scripts call: objects, arrays and values that parse and write real JSON. Parsing hands on
// to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    }

    public class JSONValue
    {
        public JSONValueType Type { get; private set; }
        public string Str { get; private set; }
        public double Number { get; private set; }
        public JSONObject Obj { get; private set; }
        public JSONArray Array { get; private set; }
        public bool Boolean { get; private set; }

        public static implicit operator JSONValue(string __value) { return new JSONValue { Type = JSONValueType.String, Str = __value }; }
        public static implicit operator JSONValue(double __value) { return new JSONValue { Type = JSONValueType.Number, Number = __value }; }
        public static implicit operator JSONValue(bool __value) { return new JSONValue { Type = JSONValueType.Boolean, Boolean = __value }; }
        public static implicit operator JSONValue(JSONObject __value) { return new JSONValue { Type = JSONValueType.Object, Obj = __value }; }
        public static implicit operator JSONValue(JSONArray __value) { return new JSONValue { Type = JSONValueType.Array, Array = __value }; }

        internal static JSONValue From(JsonElement __element)
        {
            switch (__element.ValueKind)
            {
                case JsonValueKind.String: return __element.GetString();
                case JsonValueKind.Number: return __element.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Object:
                    JSONObject lObject = new JSONObject();
                    foreach (JsonProperty lProperty in __element.EnumerateObject())
                        lObject.Add(lProperty.Name, From(lProperty.Value));
                    return lObject;
                case JsonValueKind.Array:
                    JSONArray lArray = new JSONArray();
                    foreach (JsonElement lItem in __element.EnumerateArray())
                        lArray.Add(From(lItem));
                    return lArray;
                default: return new JSONValue { Type = JSONValueType.Null };
            }
        }

        public override string ToString()
        {
            switch (Type)
            {
                case JSONValueType.String: return JsonSerializer.Serialize(Str);
                case JSONValueType.Number: return Number.ToString("R", CultureInfo.InvariantCulture);
                case JSONValueType.Boolean: return Boolean ? "true" : "false";
                case JSONValueType.Object: return Obj.ToString();
                case JSONValueType.Array: return Array.ToString();
                default: return "null";
            }
        }
    }

    public class JSONArray : IEnumerable<JSONValue>
    {
        private List<JSONValue> mValues = new List<JSONValue>();

        public void Add(JSONValue __value)
        {
            mValues.Add(__value);
        }

        public IEnumerator<JSONValue> GetEnumerator() { return mValues.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return mValues.GetEnumerator(); }

        public override string ToString()
        {
            return "[" + string.Join(",", mValues.Select(v => v.ToString())) + "]";
        }
    }

    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        private Dictionary<string, JSONValue> mValues = new Dictionary<string, JSONValue>();

        /// <summary>
        /// Null when the text is not a JSON object.
        /// </summary>
        public static JSONObject Parse(string __text)
        {
            try
            {
                using (JsonDocument lDocument = JsonDocument.Parse(__text))
                    return JSONValue.From(lDocument.RootElement).Obj;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public void Add(string __key, JSONValue __value)
        {
            mValues[__key] = __value;
        }

        public bool ContainsKey(string __key)
        {
            return mValues.ContainsKey(__key);
        }

        public JSONValue this[string __key]
        {
            get { return mValues.ContainsKey(__key) ? mValues[__key] : null; }
        }

        public string GetString(string __key) { JSONValue lValue = this[__key]; return lValue == null ? string.Empty : lValue.Str; }
        public double GetNumber(string __key) { JSONValue lValue = this[__key]; return lValue == null ? double.NaN : lValue.Number; }
        public JSONObject GetObject(string __key) { JSONValue lValue = this[__key]; return lValue == null ? null : lValue.Obj; }
        public JSONArray GetArray(string __key) { JSONValue lValue = this[__key]; return lValue == null ? null : lValue.Array; }

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return mValues.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return mValues.GetEnumerator(); }

        public override string ToString()
        {
            return "{" + string.Join(",", mValues.Select(p => JsonSerializer.Serialize(p.Key) + ":" + p.Value)) + "}";
        }
    }
}

// Stand-in for org.json of Xamarin.Android, handing on to Newtonsoft.Json.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Org.Json
{
    public class JSONException : Java.Lang.Throwable
    {
        public JSONException(string message) : base(message) { }
    }

    public class JSONObject : Java.Lang.Object
    {
        readonly JObject json;

        public JSONObject() { json = new JObject(); }

        public JSONObject(string source)
        {
            try { json = JObject.Parse(source); }
            catch (JsonException e) { throw new JSONException(e.Message); }
        }

        internal JObject Json => json;

        public string GetString(string name) =>
            json.TryGetValue(name, out var value) && value.Type != JTokenType.Null
                ? (value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None))
                : throw new JSONException("No value for " + name);

        public JSONObject Put(string name, int value) { json[name] = value; return this; }

        public JSONObject Put(string name, Java.Lang.Object value)
        {
            // A null value is stored as JSON null here, whereas org.json's put removes the name
            // when the value is null.
            json[name] = value == null ? JValue.CreateNull() : JToken.FromObject(value.Boxed ?? value.ToString());
            return this;
        }

        public override string ToString() => json.ToString(Formatting.None);
    }

    public class JSONArray : Java.Lang.Object
    {
        readonly JArray json = new JArray();
        public JSONArray Put(JSONObject value) { json.Add(value.Json); return this; }
        public override string ToString() => json.ToString(Formatting.None);
    }
}

// Stand-in for NetServ.Net.Json: the JSON types the callers use, parsing handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NetServ.Net.Json
{
    public interface IJsonType { }

    public class JsonObject : Dictionary<string, IJsonType>, IJsonType { }

    public class JsonArray : List<IJsonType>, IJsonType { }

    public class JsonString : IJsonType
    {
        public JsonString(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() { return Value; }
    }

    public class JsonNumber : IJsonType
    {
        public JsonNumber(double value) { Value = value; }
        public double Value { get; }
        public override string ToString() { return Value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
    }

    public class JsonBoolean : IJsonType
    {
        public JsonBoolean(bool value) { Value = value; }
        public bool Value { get; }
    }

    public class JsonNull : IJsonType { }

    public class JsonParser
    {
        readonly TextReader reader;

        public JsonParser(TextReader reader, bool canonicalise)
        {
            this.reader = reader;
        }

        public JsonObject ParseObject()
        {
            using (var jr = new JsonTextReader(reader) { DateParseHandling = DateParseHandling.None })
                return (JsonObject)Convert(JObject.Load(jr));
        }

        static IJsonType Convert(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var o = new JsonObject();
                    foreach (var p in (JObject)t) o[p.Key] = Convert(p.Value);
                    return o;
                case JTokenType.Array:
                    var a = new JsonArray();
                    foreach (var i in (JArray)t) a.Add(Convert(i));
                    return a;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return new JsonNumber(t.Value<double>());
                case JTokenType.Boolean:
                    return new JsonBoolean(t.Value<bool>());
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return new JsonNull();
                default:
                    return new JsonString(t.ToString());
            }
        }
    }
}

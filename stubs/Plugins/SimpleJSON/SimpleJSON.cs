// Stands in for SimpleJSON (a JSON reader): the parsing is handed to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal readonly JToken token;

        internal JSONNode(JToken token)
        {
            this.token = token;
        }

        public static JSONNode Parse(string aJSON)
        {
            // Strings stay strings (no dates) and numbers keep their written digits (decimal, not double).
            var reader = new JsonTextReader(new StringReader(aJSON))
            {
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Decimal
            };
            return wrap(JToken.ReadFrom(reader));
        }

        internal static JSONNode wrap(JToken token)
        {
            var obj = token as JObject;
            // A JSON array comes back as a plain JSONNode whose items cannot be reached, unlike
            // SimpleJSON, which gives a JSONArray.
            return obj != null ? new JSONClass(obj) : new JSONNode(token);
        }

        /// <summary>A string, number, true/false or null as written; "" for an object or an array.</summary>
        public virtual string Value
        {
            get
            {
                var value = token as JValue;
                if (value == null) return "";
                switch (value.Type)
                {
                    case JTokenType.Null: return "null";
                    case JTokenType.Boolean: return (bool)value.Value ? "true" : "false";
                    default: return System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
                }
            }
        }

        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) ? null : d.Value;
        }

        public override string ToString()
        {
            return token.ToString(Formatting.None);
        }
    }

    /// <summary>
    /// Here an object can only be walked as key/value pairs; SimpleJSON's JSONClass also has a key
    /// indexer.
    /// </summary>
    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        internal JSONClass(JObject obj) : base(obj)
        {
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (var property in (JObject)token)
            {
                yield return new KeyValuePair<string, JSONNode>(property.Key, wrap(property.Value));
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

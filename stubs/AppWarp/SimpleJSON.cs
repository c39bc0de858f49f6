// Replacement of the SimpleJSON parser shipped in AppWarp's Unity client: a JSON node read by
// position or key and turned to a string, handing the parsing on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace com.shephertz.app42.gaming.multiplayer.client.SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;

        JSONNode(JToken token)
        {
            this.token = token;
        }

        public static JSONNode Parse(string json)
        {
            return new JSONNode(JToken.Parse(json));
        }

        /// <summary>The i-th element of an array, or the i-th value of an object.</summary>
        public JSONNode this[int index]
        {
            get
            {
                if (token is JObject o)
                {
                    int i = 0;
                    foreach (JProperty p in o.Properties())
                        if (i++ == index) return new JSONNode(p.Value);
                    return null;
                }
                return token is JArray a && index < a.Count ? new JSONNode(a[index]) : null;
            }
        }

        public JSONNode this[string key]
        {
            get
            {
                JToken value = token is JObject o ? o[key] : null;
                return value == null ? null : new JSONNode(value);
            }
        }

        /// <summary>A string's text, a number's or a boolean's literal ("true"), or the JSON of the rest.</summary>
        public static implicit operator string(JSONNode node)
        {
            if (node == null) return null;
            if (node.token.Type == JTokenType.String) return (string)node.token;
            if (node.token is JValue v) return v.Type == JTokenType.Boolean ? ((bool)v ? "true" : "false") : v.ToString(Newtonsoft.Json.Formatting.None).Trim('"');
            return node.token.ToString(Newtonsoft.Json.Formatting.None);
        }

        public override string ToString()
        {
            return this;
        }
    }
}

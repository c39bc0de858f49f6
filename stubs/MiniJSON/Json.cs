// Replacement of MiniJSON: JSON text to Dictionary<string, object>, List<object>, string, long,
// double, bool and null, handing the parsing on to Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Null when the text is not JSON.</summary>
        public static object Deserialize(string json)
        {
            try
            {
                return Convert(JToken.Parse(json));
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return null;
            }
        }

        static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken t in (JArray)token) list.Add(Convert(t));
                    return list;
                case JTokenType.Integer: return (long)token;
                case JTokenType.Float: return (double)token;
                case JTokenType.Boolean: return (bool)token;
                case JTokenType.Null: return null;
                default: return (string)token;
            }
        }
    }
}

// Stand-in for the SimpleJSON library: parsing is handed on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JToken.Parse(aJSON));
        }
    }

    public class JSONNode
    {
        readonly JToken token;

        internal JSONNode(JToken token)
        {
            this.token = token;
        }

        public JSONNode this[string aKey]
        {
            get { return new JSONNode(token is JObject o ? o[aKey] : null); }
        }

        public bool AsBool
        {
            // Non-boolean text throws here; SimpleJSON treats any non-empty text as true.
            get { return token != null && token.Type != JTokenType.Null && token.Value<bool>(); }
        }
    }
}

// Stand-in for the SimpleJSON library's node: a string indexer and the node's text as Value
// (a missing key gives an empty node).
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;

        internal JSONNode(JToken token) => this.token = token;

        public JSONNode this[string aKey] => new JSONNode((token as JObject)?[aKey]);

        public string Value => token == null || token.Type == JTokenType.Null ? "" : token.Type == JTokenType.String ? (string)token : token.ToString();
    }
}

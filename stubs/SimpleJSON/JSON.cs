// Stand-in for the SimpleJSON library: JSON.Parse hands the parsing on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => new JSONNode(JToken.Parse(aJSON));
    }
}

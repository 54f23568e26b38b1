/*
 * Wraps a System.Text.Json node so that lookups of the wrong shape do not throw. A key on a
 * non-object, or an index on a non-array or outside its range, gives a node wrapping null. That
 * node's Value is null and its ToString is "null".
 */
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    /// <summary>
    /// A parsed JSON value; parsing and reading hand on to System.Text.Json.
    /// </summary>
    public class JSONNode
    {
        private readonly JsonNode node;

        private JSONNode(JsonNode node)
        {
            this.node = node;
        }

        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JsonNode.Parse(aJSON));
        }

        public JSONNode this[string aKey]
        {
            get { return new JSONNode(node is JsonObject o ? o[aKey] : null); }
        }

        public JSONNode this[int aIndex]
        {
            get { return new JSONNode(node is JsonArray a && aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null); }
        }

        public string Value
        {
            // Strings come back without quotes. Numbers and booleans come back as their JSON text,
            // e.g. 5 gives "5" and true gives "true".
            get { return node is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : null; }
        }

        public override string ToString()
        {
            return node == null ? "null" : node.ToJsonString();
        }
    }
}

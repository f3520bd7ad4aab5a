// Stand-in for the SimpleJSON library (SimpleJSON): parsing and reading JSON, built on System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    /// <summary>A parsed JSON value: object, array, string, number or boolean.</summary>
    public class JSONNode
    {
        private readonly JsonNode _node;

        internal JSONNode(JsonNode node)
        {
            _node = node;
        }

        /// <summary>The member <paramref name="aKey"/> of an object; null when absent, JSON null, or this is not an object.</summary>
        public JSONNode this[string aKey] =>
            _node is JsonObject obj && obj.TryGetPropertyValue(aKey, out var member) && member != null ? new JSONNode(member) : null;

        /// <summary>An object's member names; none for any other value.</summary>
        public IEnumerable<string> Keys => _node is JsonObject obj ? obj.Select(member => member.Key) : Enumerable.Empty<string>();

        /// <summary>A string's text; for any other value its JSON text.</summary>
        public string Value => _node is JsonValue value && value.TryGetValue(out string text) ? text : _node.ToJsonString();

        /// <summary>The node's <see cref="Value"/>; null for a null node.</summary>
        public static implicit operator string(JSONNode d) => d?.Value;

        /// <summary>The node as JSON text.</summary>
        public override string ToString() => _node.ToJsonString();
    }

    /// <summary>Parses JSON text.</summary>
    public static class JSON
    {
        /// <summary>The parsed value, or null when the text is not JSON (or is JSON null).</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null)
            {
                return null;
            }
            try
            {
                var node = JsonNode.Parse(aJSON);
                return node == null ? null : new JSONNode(node);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}

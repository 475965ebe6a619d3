// Stands in for SimpleJSON, written from the game's calls: JSON.Parse and the node members it reads; System.Text.Json parses.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text) => JSONNode.Make(JsonDocument.Parse(text).RootElement.Clone());
    }

    public class JSONNode
    {
        protected JsonElement element;
        internal static JSONNode Make(JsonElement e)
        {
            var n = e.ValueKind == JsonValueKind.Object ? new JSONClass() : new JSONNode();
            n.element = e;
            return n;
        }

        // A missing key gives an empty node.
        public JSONNode this[string key] =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out var v) ? Make(v) : new JSONNode();

        // the data files are arrays of rows
        public IEnumerable<JSONNode> Childs
        {
            // This throws on a node that is not an array, unlike SimpleJSON, where Childs yields
            // nothing for plain values and yields the values of an object.
            get { foreach (var v in element.EnumerateArray()) yield return Make(v); }
        }

        public string Value => element.ValueKind switch
        {
            JsonValueKind.String => element.GetString(),
            JsonValueKind.Undefined or JsonValueKind.Null => "",
            _ => element.GetRawText()
        };

        public int AsInt => element.ValueKind == JsonValueKind.Number ? (int)element.GetDouble()
            : double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int)d : 0;

        public bool AsBool => element.ValueKind == JsonValueKind.True || (element.ValueKind == JsonValueKind.False ? false
            : element.ValueKind == JsonValueKind.Number ? element.GetDouble() != 0 : Value == "true" || Value == "1");

        public JSONClass AsObject => this as JSONClass;

        public static implicit operator string(JSONNode n) => n?.Value;
    }

    public class JSONClass : JSONNode
    {
        // The row as plain values: whole numbers as int, other numbers as float, strings as string (the data files hold no other kind).
        public Dictionary<string, object> GetData()
        {
            var row = new Dictionary<string, object>();
            foreach (var p in element.EnumerateObject()) row[p.Name] = Plain(p.Value);
            return row;
        }
        static object Plain(JsonElement v) => v.ValueKind != JsonValueKind.Number ? v.GetString() : v.TryGetInt32(out var i) ? i : (object)v.GetSingle();
    }
}

// Stand-in for the SimpleJSON library (namespace SimpleJSON): parsing handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text) => JSONNode.From(JsonDocument.Parse(text).RootElement);
    }

    public class JSONNode
    {
        enum Kind { Missing, Object, Array, String, Number, Bool, Null }

        Kind kind;
        string text = "";
        readonly List<KeyValuePair<string, JSONNode>> fields = new List<KeyValuePair<string, JSONNode>>();
        readonly List<JSONNode> items = new List<JSONNode>();
        JSONNode missingParent;
        string missingKey;

        internal static JSONNode From(JsonElement e)
        {
            JSONNode n = new JSONNode();
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    n.kind = Kind.Object;
                    foreach (JsonProperty p in e.EnumerateObject()) n.fields.Add(new KeyValuePair<string, JSONNode>(p.Name, From(p.Value)));
                    break;
                case JsonValueKind.Array:
                    n.kind = Kind.Array;
                    n.items.AddRange(e.EnumerateArray().Select(From));
                    break;
                case JsonValueKind.String: n.kind = Kind.String; n.text = e.GetString(); break;
                case JsonValueKind.Number: n.kind = Kind.Number; n.text = e.GetRawText(); break;
                case JsonValueKind.True: case JsonValueKind.False: n.kind = Kind.Bool; n.text = e.GetRawText(); break;
                default: n.kind = Kind.Null; break;
            }
            return n;
        }

        /// A missing key reads as a node that joins its parent once it is given a value.
        public JSONNode this[string key]
        {
            get
            {
                int i = fields.FindIndex(f => f.Key == key);
                // A missing key gives a plain node that never equals null here, whereas
                // SimpleJSON's lazy creator compares equal to null.
                return i >= 0 ? fields[i].Value : new JSONNode { missingParent = this, missingKey = key };
            }
            set
            {
                Become(Kind.Object);
                int i = fields.FindIndex(f => f.Key == key);
                var entry = new KeyValuePair<string, JSONNode>(key, value);
                if (i >= 0) fields[i] = entry; else fields.Add(entry);
            }
        }

        public JSONNode this[int index] => kind == Kind.Array && index < items.Count ? items[index] : new JSONNode();

        public int Count => kind == Kind.Array ? items.Count : fields.Count;

        public string Value
        {
            get => text;
            // Setting Value or AsInt here turns any node, even an object or an array, into a
            // string or number node. SimpleJSON's objects and arrays ignore these setters.
            set { Become(Kind.String); text = value; }
        }

        public int AsInt
        {
            get => double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
            set { Become(Kind.Number); text = value.ToString(); }
        }

        void Become(Kind newKind)
        {
            if (kind == Kind.Missing && missingParent != null) missingParent[missingKey] = this;
            if (kind != Kind.Object || newKind != Kind.Object) kind = newKind;
            missingParent = null;
        }

        public static implicit operator JSONNode(string s) => new JSONNode { kind = Kind.String, text = s };

        public string ToJSON(int indent)
        {
            switch (kind)
            {
                case Kind.Object: return "{" + string.Join(",", fields.Select(f => JsonSerializer.Serialize(f.Key) + ":" + f.Value.ToJSON(indent))) + "}";
                case Kind.Array: return "[" + string.Join(",", items.Select(i => i.ToJSON(indent))) + "]";
                case Kind.String: return JsonSerializer.Serialize(text);
                case Kind.Number: case Kind.Bool: return text;
                default: return "null";
            }
        }
    }
}

// Stand-in for the SimpleJSON plug-in (SimpleJSON): JSON.Parse and JSONNode over Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace SimpleJSON {
    public class JSONNode {
        readonly JToken token;

        internal JSONNode(JToken token) { this.token = token; }

        public JSONNode this[string key] {
            get {
                JObject o = token as JObject;
                return new JSONNode(o != null ? o[key] : null);
            }
        }

        public string Value {
            get {
                if (token == null || token.Type == JTokenType.Null) {
                    return "";
                }
                JValue v = token as JValue;
                return v != null ? System.Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture) : token.ToString();
            }
        }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }

        /// <summary>
        /// A key whose value is JSON null gives a node that is not == null here, though its Value
        /// is empty. In SimpleJSON a JSONNull equals null.
        /// </summary>
        public static bool operator ==(JSONNode a, object b) {
            bool aNull = ReferenceEquals(a, null) || a.token == null;
            if (b == null) {
                return aNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return token == null ? 0 : token.GetHashCode(); }
        public override string ToString() { return token == null ? "" : token.ToString(Newtonsoft.Json.Formatting.None); }
    }

    public static class JSON {
        public static JSONNode Parse(string aJSON) { return new JSONNode(JToken.Parse(aJSON)); }
    }
}

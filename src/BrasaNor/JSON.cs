using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrasaNor
{
    /// <summary>
    /// JSON text read into nodes, on Newtonsoft.Json.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            return JSONNode.Wrap(JToken.Parse(text));
        }
    }

    /// <summary>
    /// One JSON value. A missing key gives null, which the int and string casts turn into 0 and
    /// null.
    /// </summary>
    public class JSONNode
    {
        internal readonly JToken Token;

        protected JSONNode(JToken token)
        {
            Token = token;
        }

        internal static JSONNode Wrap(JToken token)
        {
            if (token == null) return null;
            return token is JObject jObject ? new JSONObject(jObject) : new JSONNode(token);
        }

        public JSONNode this[string key]
        {
            get { return Token is JObject jObject ? Wrap(jObject[key]) : null; }
        }

        public bool IsNull
        {
            get { return Token.Type == JTokenType.Null; }
        }

        public static explicit operator int(JSONNode node)
        {
            return node is null || node.IsNull ? 0 : (int)node.Token;
        }

        public static explicit operator string(JSONNode node)
        {
            return node is null || node.IsNull ? null : (string)node.Token;
        }

        public static implicit operator JSONNode(string value)
        {
            return new JSONNode(new JValue(value));
        }

        public static implicit operator JSONNode(int value)
        {
            return new JSONNode(new JValue(value));
        }

        /// <summary>
        /// The value as JSON text.
        /// </summary>
        public override string ToString()
        {
            return Token.ToString(Formatting.None);
        }
    }

    public class JSONObject : JSONNode
    {
        public JSONObject() : base(new JObject())
        {
        }

        internal JSONObject(JObject jObject) : base(jObject)
        {
        }

        /// <summary>
        /// Sets the key, replacing a value it already has.
        /// </summary>
        public void Add(string key, JSONNode value)
        {
            ((JObject)Token)[key] = value.Token;
        }

        public List<string> Keys()
        {
            var keys = new List<string>();
            foreach (var property in ((JObject)Token).Properties())
            {
                keys.Add(property.Name);
            }
            return keys;
        }
    }
}

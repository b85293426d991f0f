// Stand-in for SimpleJSON (JSON.Parse, JSONNode): a node over the value that the JsonFx stand-in parses.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JsonFx.Json.JsonReader.Deserialize(aJSON));
        }
    }

    /// <summary>
    /// A missing key gives an empty node: Value "" and numbers 0.
    /// </summary>
    public class JSONNode
    {
        private readonly object m_value;

        public JSONNode(object value)
        {
            m_value = value;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                Dictionary<string, object> dict = m_value as Dictionary<string, object>;
                object item;
                return new JSONNode(dict != null && dict.TryGetValue(aKey, out item) ? item : null);
            }
        }

        public string Value
        {
            get { return m_value == null ? string.Empty : Convert.ToString(m_value, CultureInfo.InvariantCulture); }
        }

        public float AsFloat
        {
            get
            {
                float result;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
            }
        }
    }
}

// Stand-in for MiniJSON (MiniJSON.Json.Serialize): lists, dictionaries, strings, numbers and bools; any other value as the string of ToString().
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            StringBuilder json = new StringBuilder();
            Write(json, obj);
            return json.ToString();
        }

        static void Write(StringBuilder json, object value)
        {
            if (value == null) json.Append("null");
            else if (value is bool flag) json.Append(flag ? "true" : "false");
            else if (value is IList list)
            {
                json.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) json.Append(',');
                    Write(json, list[i]);
                }
                json.Append(']');
            }
            else if (value is IDictionary dictionary)
            {
                string separator = "";
                json.Append('{');
                foreach (DictionaryEntry entry in dictionary)
                {
                    // Keys and string values go through System.Text.Json, whose default encoder
                    // also escapes characters such as <, > and &, which MiniJSON writes unescaped.
                    json.Append(separator).Append(JsonSerializer.Serialize(entry.Key.ToString())).Append(':');
                    Write(json, entry.Value);
                    separator = ",";
                }
                json.Append('}');
            }
            else if (value is string || value is char || !(value.GetType().IsPrimitive || value is decimal)) json.Append(JsonSerializer.Serialize(value.ToString()));
            else json.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}

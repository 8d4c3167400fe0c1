// Stand-in for the Adjust SDK's AdjustUtils (com.adjust.sdk): the helper that writes a dictionary
// as compact JSON.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace com.adjust.sdk
{
    public static class AdjustUtils
    {
        /// <summary>
        /// The dictionary as one-line JSON: strings quoted and escaped, numbers and booleans as
        /// they are, nested dictionaries and lists as JSON objects and arrays, null values as
        /// null; no dictionary gives an empty string.
        /// </summary>
        public static string GetJsonResponseCompact(Dictionary<string, object> dictionary)
        {
            if (dictionary == null) return string.Empty;
            StringBuilder sb = new StringBuilder();
            WriteValue(sb, dictionary);
            return sb.ToString();
        }

        static void WriteValue(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string)
            {
                WriteString(sb, (string)value);
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is int || value is long || value is short || value is byte || value is uint || value is ulong)
            {
                sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is float || value is double || value is decimal)
            {
                sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is IDictionary)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteString(sb, entry.Key.ToString());
                    sb.Append(':');
                    WriteValue(sb, entry.Value);
                }
                sb.Append('}');
            }
            else if (value is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteValue(sb, item);
                }
                sb.Append(']');
            }
            else
            {
                WriteString(sb, value.ToString());
            }
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}

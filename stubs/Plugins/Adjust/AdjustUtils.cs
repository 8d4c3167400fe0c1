// Stand-in for the Adjust SDK's AdjustUtils (com.adjust.sdk): the helper that writes a dictionary
// as compact JSON.
using System.Collections.Generic;
using System.Text;

namespace com.adjust.sdk
{
    public static class AdjustUtils
    {
        /// <summary>
        /// The dictionary as one-line JSON: each value as a quoted, escaped string (the game hands
        /// it strings only), a null value as null; no dictionary gives an empty string.
        /// </summary>
        public static string GetJsonResponseCompact(Dictionary<string, object> dictionary)
        {
            if (dictionary == null) return string.Empty;
            StringBuilder sb = new StringBuilder();
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, object> entry in dictionary)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, entry.Key);
                sb.Append(':');
                if (entry.Value == null) sb.Append("null");
                else WriteString(sb, entry.Value.ToString());
            }
            sb.Append('}');
            return sb.ToString();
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

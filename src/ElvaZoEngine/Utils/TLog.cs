using System;
using UnityEngine;

namespace ElvaZoEngine.Utils
{
    /// <summary>
    /// Log helper over Debug.Log. A message is either a format with its arguments, or a tag
    /// followed by a format with its arguments ("tag format").
    /// </summary>
    public static class TLog
    {
        public static void Trace(string message)
        {
            Debug.Log(message);
        }

        public static void Trace(string format, params object[] args)
        {
            Debug.Log(Format(format, args));
        }

        public static void Trace(string tag, string format, params object[] args)
        {
            Debug.Log(tag + " " + Format(format, args));
        }

        public static void Warning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void Warning(string tag, string format, params object[] args)
        {
            Debug.LogWarning(tag + " " + Format(format, args));
        }

        public static void Error(string message)
        {
            Debug.LogError(message);
        }

        public static void Error(string format, params object[] args)
        {
            Debug.LogError(Format(format, args));
        }

        public static void Error(string tag, string format, params object[] args)
        {
            Debug.LogError(tag + " " + Format(format, args));
        }

        /// <summary>
        /// string.Format that never throws: a format without placeholders, or one that does not fit
        /// its arguments (such as an int[] passed for three placeholders), is printed with the
        /// arguments appended.
        /// </summary>
        private static string Format(string format, object[] args)
        {
            if (format == null)
                format = string.Empty;
            if (args == null || args.Length == 0)
                return format;
            if (format.IndexOf('{') >= 0)
            {
                try
                {
                    return string.Format(format, args);
                }
                catch (FormatException)
                {
                }
            }

            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Array array = args[i] as Array;
                if (array != null)
                {
                    string[] items = new string[array.Length];
                    for (int j = 0; j < array.Length; j++)
                        items[j] = Convert.ToString(array.GetValue(j));
                    parts[i] = "[" + string.Join(", ", items) + "]";
                }
                else
                {
                    parts[i] = Convert.ToString(args[i]);
                }
            }
            return format + " " + string.Join(" ", parts);
        }
    }
}

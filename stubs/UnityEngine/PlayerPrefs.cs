// Stand-in for UnityEngine.PlayerPrefs: the values are kept in memory and written to
// PlayerPrefs.json under Application.persistentDataPath by Save() (and Application.Quit), and
// read back from there on first use, as a player's saved preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        static Dictionary<string, object> sValues;

        static Dictionary<string, object> Values
        {
            get
            {
                if (sValues == null) sValues = Read();
                return sValues;
            }
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        /// <summary>Drops the values in memory; the next access reads the file again.</summary>
        internal static void Reload() { sValues = null; }

        /// <summary>File format: { key: { "t": "i"|"f"|"s", "v": "text" } }.</summary>
        static Dictionary<string, object> Read()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return values;
            try
            {
                Dictionary<string, Dictionary<string, string>> raw =
                    JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
                if (raw == null) return values;
                foreach (KeyValuePair<string, Dictionary<string, string>> pair in raw)
                {
                    string t = pair.Value["t"];
                    string v = pair.Value["v"];
                    if (t == "i") values[pair.Key] = int.Parse(v, CultureInfo.InvariantCulture);
                    else if (t == "f") values[pair.Key] = float.Parse(v, CultureInfo.InvariantCulture);
                    else values[pair.Key] = v;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message);
            }
            return values;
        }

        public static void Save()
        {
            Dictionary<string, Dictionary<string, string>> raw = new Dictionary<string, Dictionary<string, string>>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                Dictionary<string, string> entry = new Dictionary<string, string>();
                if (pair.Value is int) entry["t"] = "i";
                else if (pair.Value is float) entry["t"] = "f";
                else entry["t"] = "s";
                entry["v"] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                raw[pair.Key] = entry;
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(raw));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void SetFloat(string key, float value) { Values[key] = value; }

        public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
    }
}

// Stand-in for the engine (not the engine itself): PlayerPrefs kept in a text file, the path in
// PLAYERPREFS_PATH or else PlayerPrefs.txt in the working directory; read on first use and
// written on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string path;

        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.txt";
                    values = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] parts = line.Split('\t');
                            values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, "i") is string value ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i" + value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, "f") is string value ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s") ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s" + value);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        /// <summary>
        /// The stored text without its type mark, or null when the key holds no value of that type.
        /// </summary>
        private static string Get(string key, string type)
        {
            return Values.TryGetValue(key, out string value) && value.StartsWith(type) ? value.Substring(1) : null;
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once, while Unity keeps changes in memory and
            // writes them on Save or when the application quits.
            Save();
        }

        private static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> item in Values)
            {
                lines.Add(Uri.EscapeDataString(item.Key) + "\t" + Uri.EscapeDataString(item.Value));
            }
            File.WriteAllLines(path, lines);
        }
    }
}

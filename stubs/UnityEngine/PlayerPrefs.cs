// Stand-in for UnityEngine.PlayerPrefs (Unity engine): keys kept in a file that Save writes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string file = Path.Combine(Directory.GetCurrentDirectory(), "player.prefs");
        private static Dictionary<string, object> values;

        /// <summary>Where the keys are kept; setting it reads that file.</summary>
        public static string path
        {
            get { return file; }
            set { file = value; values = null; }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = Read();
                return values;
            }
        }

        private static Dictionary<string, object> Read()
        {
            var read = new Dictionary<string, object>();
            if (!File.Exists(file))
                return read;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                if (parts[1] == "int")
                    read[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else if (parts[1] == "float")
                    read[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                else
                    read[parts[0]] = parts[2];
            }
            return read;
        }

        /// <summary>
        /// Unlike Unity, which also writes its preferences when the application quits, this stub
        /// changes the file only here. Each key becomes one line of name, type and value separated
        /// by tabs, in invariant culture, and Read parses those lines back.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(pair => pair.Key + "\t" + Kind(pair.Value) + "\t" + System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
        }

        private static string Kind(object value)
        {
            return value is int ? "int" : value is float ? "float" : "string";
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
    }
}

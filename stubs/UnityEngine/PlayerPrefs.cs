// Stand-in for UnityEngine.PlayerPrefs: kept in memory, loaded from and saved to playerprefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values are kept as JSON in playerprefs.json under persistentDataPath and are written only
    /// when Save is called. Unity stores them per platform and also saves on quit. HasKey and
    /// DeleteAll are absent here.
    /// </summary>
    public static class PlayerPrefs
    {
        class Stored
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Dictionary<string, object> values;
        static string loadedFrom;

        // Loaded on first use, and again when persistentDataPath has changed.
        static Dictionary<string, object> Values
        {
            get
            {
                string dir = Application.persistentDataPath;
                if (values != null && loadedFrom == dir) return values;
                values = new Dictionary<string, object>();
                loadedFrom = dir;
                string path = Path.Combine(dir, "playerprefs.json");
                if (File.Exists(path))
                {
                    var f = JsonSerializer.Deserialize<Stored>(File.ReadAllText(path));
                    foreach (var kv in f.ints) values[kv.Key] = kv.Value;
                    foreach (var kv in f.floats) values[kv.Key] = kv.Value;
                    foreach (var kv in f.strings) values[kv.Key] = kv.Value;
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Save()
        {
            var f = new Stored();
            foreach (var kv in Values)
            {
                if (kv.Value is int) f.ints[kv.Key] = (int)kv.Value;
                else if (kv.Value is float) f.floats[kv.Key] = (float)kv.Value;
                else f.strings[kv.Key] = (string)kv.Value;
            }
            Directory.CreateDirectory(loadedFrom);
            File.WriteAllText(Path.Combine(loadedFrom, "playerprefs.json"), JsonSerializer.Serialize(f));
        }
    }
}

// Stand-in for Unity's PlayerPrefs (UnityEngine): values in memory, read from a JSON file at first
// use and written back by Save. The file keeps ints, floats and strings apart:
// {"ints": {...}, "floats": {...}, "strings": {...}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string filePath = "PlayerPrefs.json";
        private static Dictionary<string, object> values;

        /// <summary>Stand-in extra: where the prefs are kept (default: the working folder).
        /// Moving to another file drops the values in memory; they are read from it at next use.</summary>
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                if (value != filePath) values = null;
                filePath = value;
            }
        }

        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }

        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static void SetFloat(string key, float value) { Values[key] = value; }

        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            var file = new Dictionary<string, Dictionary<string, object>>
            {
                ["ints"] = new Dictionary<string, object>(),
                ["floats"] = new Dictionary<string, object>(),
                ["strings"] = new Dictionary<string, object>(),
            };
            foreach (var pair in Values)
                file[pair.Value is int ? "ints" : pair.Value is float ? "floats" : "strings"][pair.Key] = pair.Value;
            // Unity keeps prefs in a platform store (the registry, a plist or a file in the user's
            // data folder). This stub writes the JSON file at FilePath, creating its folder first.
            string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(filePath, JsonSerializer.Serialize(file, new JsonSerializerOptions
                { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = Load(filePath);
                return values;
            }
        }

        /// <summary>A missing file gives no values; an unreadable one too, with a warning.</summary>
        private static Dictionary<string, object> Load(string path)
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(path))
                return result;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement root = doc.RootElement;
                    if (root.TryGetProperty("ints", out JsonElement ints))
                        foreach (JsonProperty p in ints.EnumerateObject()) result[p.Name] = p.Value.GetInt32();
                    if (root.TryGetProperty("floats", out JsonElement floats))
                        foreach (JsonProperty p in floats.EnumerateObject()) result[p.Name] = p.Value.GetSingle();
                    if (root.TryGetProperty("strings", out JsonElement strings))
                        foreach (JsonProperty p in strings.EnumerateObject()) result[p.Name] = p.Value.GetString();
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
                result.Clear();
            }
            return result;
        }
    }
}

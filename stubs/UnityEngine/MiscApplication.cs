// Stand-in for the Unity engine (UnityEngine): Application (data path from GAME_DATA_PATH, Quit flag) and PlayerPrefs (kept in playerprefs.txt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Application data path and the quit request the host loop reads.</summary>
    public static class Application
    {
        /// <summary>Set by Quit(); the host loop ends when it sees it.</summary>
        public static bool quitRequested;

        /// <summary>GAME_DATA_PATH, or a folder under the system temp dir; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game_data");
                // Unlike Unity's fixed per-product folder, this path comes from GAME_DATA_PATH or
                // the temp folder and is created on each read.
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            // Unity's Quit closes the player; this stub only sets the flag the host loop reads.
            quitRequested = true;
        }
    }

    /// <summary>Int key/value settings written to playerprefs.txt under persistentDataPath on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;
        private static string s_Path;

        private static Dictionary<string, object> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (s_Values == null || path != s_Path)
                {
                    s_Path = path;
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(path)) Read(File.ReadAllText(path));
                }
                return s_Values;
            }
        }

        private static void Read(string text)
        {
            if (text.Trim().Length == 0) return;
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                JsonElement e;
                if (doc.RootElement.TryGetProperty("ints", out e))
                    foreach (JsonProperty p in e.EnumerateObject()) s_Values[p.Name] = p.Value.GetInt32();
            }
        }

        public static void Save()
        {
            Dictionary<string, object> values = Values;
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    w.WriteStartObject("ints");
                    foreach (var kv in values) if (kv.Value is int) w.WriteNumber(kv.Key, (int)kv.Value);
                    w.WriteEndObject();
                    w.WriteEndObject();
                }
                File.WriteAllBytes(s_Path, stream.ToArray());
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Each change is written to disk at once, whereas Unity holds PlayerPrefs in memory
            // until Save or quit.
            Save();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

    }
}

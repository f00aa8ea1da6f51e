// Stands in for PreviewLabs.PlayerPrefs, the file key-value store that KVStorage wraps. Values live
// in memory until Flush writes them to a file under UnityEngine.Application.persistentDataPath.
// The file is kept plain: nothing here needs it obfuscated. Called members only.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        private const string FileName = "PreviewLabs.PlayerPrefs.txt";

        private static Dictionary<string, object> values = new Dictionary<string, object>();
        private static bool loaded;
        private static string loadedDir;

        public static void EnableEncryption(bool enabled) { }

        /// <summary>A restart of the program (Host.Reset): the next use reads the file again.</summary>
        internal static void Reload() { loaded = false; }

        public static bool HasKey(string key) { return Store().ContainsKey(key); }
        public static void DeleteKey(string key) { Store().Remove(key); }

        public static void SetString(string key, string value) { Store()[key] = value ?? ""; }
        public static void SetInt(string key, int value) { Store()[key] = value; }
        public static void SetFloat(string key, float value) { Store()[key] = value; }
        public static void SetBool(string key, bool value) { Store()[key] = value; }

        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static bool GetBool(string key, bool defaultValue) { return Get(key, defaultValue); }

        /// <summary>Writes every value to the file.</summary>
        public static void Flush()
        {
            var lines = new Dictionary<string, string>();
            foreach (var kv in Store()) lines[kv.Key] = Encode(kv.Value);
            Directory.CreateDirectory(loadedDir);
            File.WriteAllText(Path.Combine(loadedDir, FileName), JsonSerializer.Serialize(lines));
        }

        /// <summary>Drops every value and removes the file.</summary>
        public static void DeleteFile()
        {
            Store().Clear();
            File.Delete(Path.Combine(loadedDir, FileName));
        }

        // A value stored under another type reads as the default.
        private static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Store().TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        // The values of the current persistentDataPath; loaded from its file on first use and again
        // whenever the folder changes (unflushed values of the old folder are dropped).
        private static Dictionary<string, object> Store()
        {
            string dir = UnityEngine.Application.persistentDataPath;
            if (loaded && dir == loadedDir) return values;
            values = new Dictionary<string, object>();
            loaded = true;
            loadedDir = dir;
            string path = Path.Combine(dir, FileName);
            if (!File.Exists(path)) return values;
            foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)))
                values[kv.Key] = Decode(kv.Value);
            return values;
        }

        // Each value is kept as "<type letter>:<text>".
        private static string Encode(object v)
        {
            if (v is int i) return "i:" + i.ToString(CultureInfo.InvariantCulture);
            if (v is float f) return "f:" + f.ToString("R", CultureInfo.InvariantCulture);
            if (v is bool b) return b ? "b:1" : "b:0";
            return "s:" + (string)v;
        }

        private static object Decode(string s)
        {
            string text = s.Substring(2);
            switch (s[0])
            {
                case 'i': return int.Parse(text, CultureInfo.InvariantCulture);
                case 'f': return float.Parse(text, CultureInfo.InvariantCulture);
                case 'b': return text == "1";
                default: return text;
            }
        }
    }
}

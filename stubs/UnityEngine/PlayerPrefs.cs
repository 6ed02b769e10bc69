// Stand-in for UnityEngine.PlayerPrefs (Unity engine): key/value settings kept in a JSON file in persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values {
            get {
                string path = FilePath;
                if (values == null || loadedFrom != path) {
                    values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                    loadedFrom = path;
                }
                return values;
            }
        }

        internal static void ClearCache() {
            values = null;
            loadedFrom = null;
        }

        static void Set(string key, object value) {
            Values[key] = value;
            // Every set writes the whole file at once; Unity keeps changes in memory until Save or
            // a normal quit.
            Save();
        }

        public static void Save() {
            if (values != null) {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue) {
            object v;
            return Values.TryGetValue(key, out v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue) {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
    }
}

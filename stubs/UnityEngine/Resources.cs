// Stand-in for UnityEngine.Resources (Unity engine): host-registered prefabs, placeholder art, text files on disk.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Audio;

namespace UnityEngine {
    public static class Resources {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        static readonly Type[] artTypes = {
            typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(Font), typeof(AudioMixer)
        };

        public static void Register(string path, Object asset) {
            GameObject go = asset as GameObject;
            if (go != null && !go.isAsset) {
                bool wasActive = go.activeInHierarchy;
                go.isAsset = true;
                if (wasActive) {
                    Lifecycle.ActiveChanged(go, false);
                }
            }
            registered[path] = asset;
        }

        internal static void Clear() {
            registered.Clear();
            placeholders.Clear();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance) {
            Object o;
            if (registered.TryGetValue(path, out o) && o && systemTypeInstance.IsInstanceOfType(o)) {
                return o;
            }
            if (systemTypeInstance == typeof(TextAsset)) {
                // Only path plus .txt is tried, from a Resources folder beside the executable;
                // Unity also loads other text extensions such as .json.
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ".txt");
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = LastSegment(path) } : null;
            }
            if (Array.IndexOf(artTypes, systemTypeInstance) < 0) {
                return null;
            }
            // An unregistered art path gives a cached blank instance per type and path, where
            // Unity returns null for a missing asset.
            string key = systemTypeInstance.Name + ":" + path;
            if (!placeholders.TryGetValue(key, out o)) {
                o = (Object)Activator.CreateInstance(systemTypeInstance, true);
                o.name = LastSegment(path);
                placeholders[key] = o;
            }
            return o;
        }

        static string LastSegment(string path) {
            int i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }
    }
}

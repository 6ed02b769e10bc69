// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes built by host-registered builders, loaded at frame end.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        static string pending;

        public static void Register(string sceneName, Action build) {
            builders.RemoveAll(b => b.Key == sceneName);
            builders.Add(new KeyValuePair<string, Action>(sceneName, build));
        }

        public static void LoadScene(string sceneName) {
            if (builders.FindIndex(b => b.Key == sceneName) < 0) {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
                return;
            }
            pending = sceneName;
        }

        internal static void Clear() {
            builders.Clear();
            pending = null;
        }

        internal static void PerformPendingLoad() {
            while (pending != null) {
                string name = pending;
                pending = null;
                int index = builders.FindIndex(b => b.Key == name);
                EngineLoop.DestroyScene();
                EngineLoop.ProcessDestroys();
                List<MonoBehaviour> survivors = EngineLoop.Behaviours();
                builders[index].Value();
                foreach (MonoBehaviour mb in survivors) {
                    if (mb.awakened && !mb.destroyed && mb.isActiveAndEnabled) {
                        // The level passed is the scene's place in registration order, whereas
                        // Unity passes the scene's build-settings index.
                        Lifecycle.Send(mb, "OnLevelWasLoaded", index);
                    }
                }
            }
        }
    }
}

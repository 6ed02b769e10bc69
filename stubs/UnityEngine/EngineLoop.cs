// Stand-in for Unity's player loop (Unity engine): object registry and the deterministic frame; host/test-facing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class EngineLoop {
        internal const float FrameStep = 0.02f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();

        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double nextFrameAt;

        public static bool QuitRequested { get; internal set; }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Register(Component c) { components.Add(c); }
        internal static void Unregister(GameObject go) { Lifecycle.RemoveRef(objects, go); }
        internal static void Unregister(Component c) { Lifecycle.RemoveRef(components, c); }
        internal static GameObject[] LiveObjects() { return objects.ToArray(); }

        internal static IEnumerable<Object> FindActive(Type type) {
            if (type == typeof(GameObject)) {
                foreach (GameObject go in objects.ToArray()) {
                    if (go.activeInHierarchy) {
                        yield return go;
                    }
                }
                yield break;
            }
            foreach (Component c in components.ToArray()) {
                if (type.IsInstanceOfType(c) && !c.destroyed && c.m_gameObject.activeInHierarchy) {
                    yield return c;
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        public static void Reset() {
            foreach (GameObject go in objects.ToArray()) {
                if (!go.destroyed && go.m_transform.m_parent == null) {
                    Lifecycle.DestroyNow(go);
                }
            }
            objects.Clear();
            components.Clear();
            pendingDestroy.Clear();
            Coroutines.Clear();
            Invocations.Clear();
            SceneManager.Clear();
            Resources.Clear();
            PlayerPrefs.ClearCache();
            Input.Clear();
            Networking.NetworkTransport.Reset();
            Time.Reset();
            QuitRequested = false;
        }

        public static void RunFrames(int count) {
            for (int i = 0; i < count; i++) {
                Frame();
            }
        }

        public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / FrameStep - 0.001f)); }

        public static void Frame() {
            if (Networking.NetworkTransport.IsStarted) {
                PaceToWallClock();
            }
            // Every frame advances time by exactly 0.02 s, while Unity's deltaTime follows the
            // measured frame time.
            Time.Advance(FrameStep);
            Input.BeginFrame();
            RunStarts();
            if (Time.timeScale > 0) {
                // FixedUpdate runs exactly once per frame here and is skipped while timeScale is
                // 0; Unity runs it as many times as fixed steps fit in the elapsed scaled time.
                SendAll("FixedUpdate");
            }
            SendAll("Update");
            Coroutines.ResumeFrame();
            Invocations.RunDue();
            SendAll("LateUpdate");
            foreach (Component c in components.ToArray()) {
                ParticleSystem ps = c as ParticleSystem;
                if (ps != null && !ps.destroyed && ps.m_gameObject.activeInHierarchy) {
                    ps.Step(Time.deltaTime);
                }
            }
            Coroutines.ResumeEndOfFrame();
            ProcessDestroys();
            SceneManager.PerformPendingLoad();
            Input.EndFrame();
        }

        // While phones talk over the transport, a frame takes its 0.02 s of wall-clock time, so both phones' timers agree.
        static void PaceToWallClock() {
            double now = clock.Elapsed.TotalSeconds;
            if (now < nextFrameAt) {
                Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
            } else {
                nextFrameAt = now;
            }
            nextFrameAt += FrameStep;
        }

        public static void Quit() {
            QuitRequested = true;
            foreach (MonoBehaviour mb in Behaviours()) {
                if (mb.awakened && !mb.destroyed) {
                    Lifecycle.Send(mb, "OnApplicationQuit");
                }
            }
        }

        internal static List<MonoBehaviour> Behaviours() {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in components) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) {
                    list.Add(mb);
                }
            }
            return list;
        }

        static bool Running(MonoBehaviour mb) {
            return !mb.destroyed && mb.m_enabled && mb.m_gameObject.activeInHierarchy;
        }

        static void RunStarts() {
            for (int round = 0; round < 100; round++) {
                bool any = false;
                foreach (MonoBehaviour mb in Behaviours()) {
                    if (mb.awakened && !mb.started && Running(mb)) {
                        any = true;
                        mb.started = true;
                        Lifecycle.Send(mb, "Start");
                    }
                }
                if (!any) {
                    return;
                }
            }
        }

        static void SendAll(string message) {
            foreach (MonoBehaviour mb in Behaviours()) {
                if (mb.started && Running(mb)) {
                    Lifecycle.Send(mb, message);
                }
            }
        }

        internal static void ProcessDestroys() {
            while (true) {
                List<Object> due = new List<Object>();
                for (int i = 0; i < pendingDestroy.Count; i++) {
                    if (Time.Reached(pendingDestroy[i].Value)) {
                        due.Add(pendingDestroy[i].Key);
                        pendingDestroy.RemoveAt(i--);
                    }
                }
                if (due.Count == 0) {
                    return;
                }
                foreach (Object o in due) {
                    Lifecycle.DestroyNow(o);
                }
            }
        }

        internal static void DestroyScene() {
            foreach (GameObject go in objects.ToArray()) {
                if (!go.destroyed && go.m_transform.m_parent == null && !go.dontDestroyOnLoad && !go.isAsset) {
                    Lifecycle.DestroyNow(go);
                }
            }
        }
    }
}

// Stand-in for UnityEngine.Coroutine and the yield instructions (Unity engine): coroutine scheduling.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame {
    }

    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal int yieldEof;
    }

    internal static class Coroutines {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static int eofSerial;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName) {
            if (routine == null) {
                throw new NullReferenceException("routine is null");
            }
            if (owner.destroyed || !owner.m_gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match) {
            foreach (Coroutine c in running.ToArray()) {
                if (ReferenceEquals(c.owner, owner) && match(c)) {
                    c.done = true;
                    running.Remove(c);
                }
            }
        }

        internal static void Clear() { running.Clear(); }

        static void Step(Coroutine c) {
            while (!c.done) {
                IEnumerator top = c.stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) {
                    return;
                }
                if (!more) {
                    c.stack.Pop();
                    if (c.stack.Count == 0) {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                // A yielded IEnumerator is only stored as the wait value and is not run, unlike
                // Unity, which runs it as a nested coroutine before resuming this one.
                object y = top.Current;
                c.wait = y;
                c.yieldFrame = Time.frameCount;
                c.yieldEof = eofSerial;
                if (y is WaitForSeconds) {
                    c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                }
                return;
            }
        }

        static void Finish(Coroutine c) {
            c.done = true;
            running.Remove(c);
            foreach (Coroutine w in running.ToArray()) {
                if (!w.done && ReferenceEquals(w.wait, c)) {
                    w.wait = null;
                    Step(w);
                }
            }
        }

        internal static void ResumeFrame() {
            int frame = Time.frameCount;
            foreach (Coroutine c in running.ToArray()) {
                if (c.done || c.yieldFrame >= frame || c.wait is WaitForEndOfFrame) {
                    continue;
                }
                if (c.wait is WaitForSeconds && !Time.Reached(c.resumeAt)) {
                    continue;
                }
                if (c.wait is Coroutine && !((Coroutine)c.wait).done) {
                    continue;
                }
                Step(c);
            }
        }

        internal static void ResumeEndOfFrame() {
            eofSerial++;
            foreach (Coroutine c in running.ToArray()) {
                if (!c.done && c.wait is WaitForEndOfFrame && c.yieldEof < eofSerial) {
                    Step(c);
                }
            }
        }
    }

    internal static class Invocations {
        class Call {
            internal MonoBehaviour target;
            internal string method;
            internal float due;
            internal int frame;
        }

        static readonly List<Call> calls = new List<Call>();

        internal static void Add(MonoBehaviour target, string method, float delay) {
            calls.Add(new Call { target = target, method = method, due = Time.time + delay, frame = Time.frameCount });
        }

        internal static void Cancel(MonoBehaviour target, string method) {
            calls.RemoveAll(c => ReferenceEquals(c.target, target) && (method == null || c.method == method));
        }

        internal static void Clear() { calls.Clear(); }

        internal static void RunDue() {
            foreach (Call c in calls.ToArray()) {
                if (c.frame >= Time.frameCount || !Time.Reached(c.due) || !calls.Contains(c)) {
                    continue;
                }
                calls.Remove(c);
                if (c.target.destroyed) {
                    continue;
                }
                if (!Lifecycle.Send(c.target, c.method)) {
                    Debug.LogError("Trying to Invoke method: " + c.target.GetType().Name + "." + c.method + " couldn't be called.");
                }
            }
        }
    }
}

// Stand-in for Unity's native message dispatch (Unity engine): Awake/OnEnable/OnDisable/OnDestroy by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Dispatches lifecycle messages by reflection: FindMethod looks for a method with the given
    /// name and parameter count on the script's type and its bases up to MonoBehaviour, and caches
    /// the result per type, a miss as null. Send falls back to the parameterless method and logs
    /// exceptions thrown inside the message. AddComponent first adds missing RequireComponent
    /// types, then registers the component and, on an active GameObject, sends Awake and OnEnable
    /// at once. Activation walks the hierarchy depth-first, waking scripts not yet awakened, while
    /// deactivation stops coroutines and sends OnDisable. DestroyNow acts immediately: it
    /// deactivates a GameObject, sends OnDestroy to awakened scripts, marks and unregisters
    /// everything below, and detaches it from its parent.
    /// </summary>
    internal static class Lifecycle {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount) {
            Dictionary<string, MethodInfo> perType;
            if (!cache.TryGetValue(type, out perType)) {
                perType = new Dictionary<string, MethodInfo>();
                cache[type] = perType;
            }
            string key = argCount == 0 ? name : name + "/" + argCount;
            MethodInfo found;
            if (perType.TryGetValue(key, out found)) {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(All)) {
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length == argCount) {
                        found = m;
                        break;
                    }
                }
            }
            perType[key] = found;
            return found;
        }

        internal static int IndexOfRef<T>(List<T> list, T item) where T : class {
            return list.FindIndex(x => ReferenceEquals(x, item));
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class {
            int i = IndexOfRef(list, item);
            if (i >= 0) {
                list.RemoveAt(i);
            }
        }

        internal static bool Send(MonoBehaviour b, string name, params object[] args) {
            MethodInfo m = FindMethod(b.GetType(), name, args.Length);
            if (m == null && args.Length > 0) {
                m = FindMethod(b.GetType(), name, 0);
                args = new object[0];
            }
            if (m == null) {
                return false;
            }
            try {
                m.Invoke(b, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            } catch (ArgumentException e) {
                Debug.LogException(e);
            }
            return true;
        }

        internal static Component AddComponent(GameObject go, Type type) {
            if (go.destroyed) {
                throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (go.GetComponent(rc.m_Type0) == null) {
                    AddComponent(go, rc.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = go;
            Cloner.ApplyDefaults(c, 0);
            go.components.Add(c);
            EngineLoop.Register(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && go.activeInHierarchy) {
                Awake(mb);
                if (mb.m_enabled && !mb.destroyed && go.activeInHierarchy) {
                    Enable(mb);
                }
            }
            return c;
        }

        static void Awake(MonoBehaviour mb) {
            mb.awakened = true;
            Send(mb, "Awake");
        }

        internal static void Enable(MonoBehaviour mb) {
            if (mb.enableSent) {
                return;
            }
            mb.enableSent = true;
            Send(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb) {
            if (!mb.enableSent) {
                return;
            }
            mb.enableSent = false;
            Send(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive) {
            if (nowActive) {
                Activate(go);
            } else {
                Deactivate(go);
            }
        }

        static void Activate(GameObject go) {
            foreach (Component c in go.components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || !go.activeInHierarchy) {
                    continue;
                }
                if (!mb.awakened) {
                    Awake(mb);
                }
                if (mb.m_enabled && !mb.destroyed && go.activeInHierarchy) {
                    Enable(mb);
                }
            }
            foreach (Transform child in go.m_transform.children.ToArray()) {
                if (child.m_gameObject.m_active && go.activeInHierarchy) {
                    Activate(child.m_gameObject);
                }
            }
        }

        static void Deactivate(GameObject go) {
            foreach (Component c in go.components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) {
                    Coroutines.Stop(mb, co => true);
                    Disable(mb);
                }
            }
            foreach (Transform child in go.m_transform.children.ToArray()) {
                if (child.m_gameObject.m_active) {
                    Deactivate(child.m_gameObject);
                }
            }
        }

        internal static void DestroyNow(Object obj) {
            if (obj.destroyed) {
                return;
            }
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null) {
                if (go.activeInHierarchy) {
                    Deactivate(go);
                }
                SendDestroy(go);
                MarkDestroyed(go);
                Transform t = go.m_transform;
                if (t.m_parent != null) {
                    RemoveRef(t.m_parent.children, t);
                }
            } else if (comp != null && comp.m_gameObject != null) {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null) {
                    Coroutines.Stop(mb, co => true);
                    Disable(mb);
                    if (mb.awakened) {
                        Send(mb, "OnDestroy");
                    }
                    Invocations.Cancel(mb, null);
                }
                RemoveRef(comp.m_gameObject.components, comp);
                comp.destroyed = true;
                EngineLoop.Unregister(comp);
            }
        }

        static void SendDestroy(GameObject go) {
            foreach (Component c in go.components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awakened && !mb.destroyed) {
                    Send(mb, "OnDestroy");
                }
            }
            foreach (Transform child in go.m_transform.children.ToArray()) {
                SendDestroy(child.m_gameObject);
            }
        }

        static void MarkDestroyed(GameObject go) {
            foreach (Transform child in go.m_transform.children.ToArray()) {
                MarkDestroyed(child.m_gameObject);
            }
            foreach (Component c in go.components) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) {
                    Coroutines.Stop(mb, co => true);
                    Invocations.Cancel(mb, null);
                }
                c.destroyed = true;
                EngineLoop.Unregister(c);
            }
            go.destroyed = true;
            EngineLoop.Unregister(go);
        }
    }
}

// Stand-in for Unity's serializer (Unity engine): serialized-field defaults and Instantiate's deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using UnityEngine.Events;

namespace UnityEngine {
    internal static class Cloner {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 7;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        sealed class RefComparer : IEqualityComparer<Object> {
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static bool CanSerialize(Type t) {
            // Any value type counts as serializable here, including custom structs without
            // [Serializable], which Unity's serializer skips, so Instantiate leaves them at their
            // defaults rather than copying them.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) {
                return true;
            }
            if (t.IsArray) {
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && CanSerialize(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                // A List of Lists, or an array of Lists, passes this check, though Unity's
                // serializer does not handle nested collections and skips such fields.
                return CanSerialize(t.GetGenericArguments()[0]);
            }
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly;
        }

        static List<FieldInfo> Fields(Type type) {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list)) {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(All)) {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) {
                        continue;
                    }
                    bool engine = IsEngine(t);
                    bool marked = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (engine || marked && CanSerialize(f.FieldType)) {
                        list.Add(f);
                    }
                }
            }
            fieldCache[type] = list;
            return list;
        }

        static object Create(Type t) {
            try {
                return Activator.CreateInstance(t, true);
            } catch (MissingMethodException) {
                return FormatterServices.GetUninitializedObject(t);
            }
        }

        internal static void ApplyDefaults(object obj, int depth) {
            foreach (FieldInfo f in Fields(obj.GetType())) {
                Type t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || IsEngine(f.DeclaringType)) {
                    continue;
                }
                object v = f.GetValue(obj);
                if (v == null) {
                    if (t.IsArray) {
                        v = Array.CreateInstance(t.GetElementType(), 0);
                    } else if (t == typeof(string)) {
                        v = "";
                    } else if (depth < MaxDepth && CanSerialize(t)) {
                        v = Create(t);
                    }
                    f.SetValue(obj, v);
                }
                if (v != null && !t.IsArray && t != typeof(string) && !(v is IList) && depth < MaxDepth && CanSerialize(t) && !IsEngine(t)) {
                    ApplyDefaults(v, depth + 1);
                }
            }
        }

        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation) {
            if (original == null) {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefComparer());
            GameObject clone = Shell(go, null, map);
            clone.m_active = false;
            foreach (KeyValuePair<Object, Object> p in new List<KeyValuePair<Object, Object>>(map)) {
                if (p.Key is Component) {
                    CopyFields(p.Key, p.Value, map, 0);
                }
            }
            clone.name = go.name + "(Clone)";
            Transform t = clone.m_transform;
            t.m_localPosition = go.m_transform.position;
            t.m_localRotation = go.m_transform.rotation;
            if (placed) {
                t.position = position;
                t.rotation = rotation;
            }
            clone.m_active = go.m_active;
            if (clone.activeInHierarchy) {
                Lifecycle.ActiveChanged(clone, true);
            }
            return map[original];
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<Object, Object> map) {
            GameObject dst = new GameObject(src.name, src.m_transform is RectTransform);
            dst.m_active = src.m_active;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.m_transform] = dst.m_transform;
            if (parent != null) {
                dst.m_transform.m_parent = parent;
                parent.children.Add(dst.m_transform);
            }
            foreach (Component c in src.components) {
                if (c is Transform) {
                    continue;
                }
                Component n = (Component)Create(c.GetType());
                n.m_gameObject = dst;
                dst.components.Add(n);
                EngineLoop.Register(n);
                map[c] = n;
            }
            foreach (Transform child in src.m_transform.children) {
                Shell(child.m_gameObject, dst.m_transform, map);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
            foreach (FieldInfo f in Fields(src.GetType())) {
                f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth) {
            if (v == null || v is string || v.GetType().IsValueType) {
                return v;
            }
            Object o = v as Object;
            if (!ReferenceEquals(o, null)) {
                Object r;
                return map.TryGetValue(o, out r) ? r : o;
            }
            if (v is Delegate) {
                return Remap((Delegate)v, map);
            }
            Array a = v as Array;
            if (a != null) {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) {
                    n.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                }
                return n;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                IList n = (IList)Create(t);
                foreach (object e in (IList)v) {
                    n.Add(CloneValue(e, map, depth));
                }
                return n;
            }
            if (depth >= MaxDepth || !CanSerialize(t)) {
                return depth >= MaxDepth ? null : v;
            }
            // The copy takes the value's runtime type, so a subclass keeps its extra fields;
            // Unity's serializer, without SerializeReference, rebuilds a field as its declared
            // type and drops a subclass's extra data.
            object copy = Create(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        static Delegate Remap(Delegate d, Dictionary<Object, Object> map) {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList()) {
                Delegate n = part;
                Object target = part.Target as Object;
                Object mapped;
                if (!ReferenceEquals(target, null) && map.TryGetValue(target, out mapped)) {
                    n = Delegate.CreateDelegate(part.GetType(), mapped, part.Method);
                }
                result = Delegate.Combine(result, n);
            }
            return result;
        }
    }
}

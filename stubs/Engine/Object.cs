// Stand-in of the engine (Unity): Object with the engine's null rule, Instantiate (hierarchy clone with
// references remapped into the clone) and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool m_destroyed;

        static Object()
        {
            EngineLoop.Init();
        }

        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        internal bool IsAlive
        {
            get { return !m_destroyed; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && m_destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return m_name + " (" + GetType().FullName + ")";
        }

        public int GetInstanceID()
        {
            // The runtime's identity hash is returned here, so two live objects can get the same
            // value. Unity's instance IDs differ for every loaded object.
            return GetHashCode();
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineLoop.ScheduleDestroy(obj, Time.time + Math.Max(0f, t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineLoop.DestroyNow(obj);
            }
        }

        /// <summary>
        /// This stub has an empty body, so nothing is marked to survive a scene load, unlike Unity.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineLoop.AllObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    return go;
                }
                foreach (Component c in go.m_components)
                {
                    if (type.IsInstanceOfType(c) && c.IsAlive)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (GameObject go in EngineLoop.AllObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_components)
                {
                    if (c is T t)
                    {
                        list.Add(t);
                    }
                }
            }
            return list.ToArray();
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, position, rotation);
        }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo;
            if (original is GameObject g)
            {
                srcGo = g;
            }
            else if (original is Component c)
            {
                srcGo = c.gameObject;
            }
            else
            {
                return CloneAsset(original);
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(srcGo, map);
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
            {
                if (kv.Key is Component sc && !(sc is Transform))
                {
                    CopyFields(sc, (Component)kv.Value, map);
                }
            }
            root.name = srcGo.name + "(Clone)";
            Transform rt = root.transform;
            Transform st = srcGo.transform;
            if (pos.HasValue)
            {
                rt.SetParent(parent, false);
                rt.position = pos.Value;
                rt.rotation = rot.Value;
            }
            else if (parent != null && worldStays)
            {
                // Only the world position and rotation are restored under the new parent, and
                // scale is not adjusted, so a scaled parent changes the clone's world scale. Unity
                // with worldPositionStays also keeps the world scale where it can.
                rt.SetParent(parent, false);
                rt.position = st.position;
                rt.rotation = st.rotation;
            }
            else
            {
                rt.SetParent(parent, false);
            }
            EngineLoop.Register(root);
            EngineLoop.RefreshTree(root);

            if (original is GameObject)
            {
                return root;
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name, src.transform is RectTransform, false);
            dst.m_activeSelf = src.m_activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            Transform s = src.transform;
            Transform d = dst.transform;
            map[s] = d;
            s.CopyTo(d);
            foreach (Component c in src.m_components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component nc = (Component)NewInstance(c.GetType());
                nc.m_gameObject = dst;
                nc.name = dst.name;
                dst.m_components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in s.m_children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.m_parent = d;
                d.m_children.Add(cc.transform);
                EngineLoop.Register(cc);
            }
            return dst;
        }

        // An instance by the parameterless constructor, or a blank one when the type has none.
        internal static object NewInstance(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)NewInstance(original.GetType());
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static readonly Assembly s_engineAssembly = typeof(Object).Assembly;

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    // The lifecycle state is the clone's own.
                    continue;
                }
                bool engineType = t.Assembly == s_engineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || Attribute.IsDefined(f, typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    object v = f.GetValue(src);
                    if (!engineType && v != null && !IsSerializable(f.FieldType, v))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(v, map, 0));
                }
            }
        }

        // Which field values the engine would carry over into a clone: engine objects, value types,
        // strings, arrays and lists of those, delegates, and [Serializable] or engine classes.
        static bool IsSerializable(Type declared, object v)
        {
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Object || v is Delegate)
            {
                return true;
            }
            if (t.IsArray)
            {
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return true;
            }
            return IsUserSerializable(t) || t.Assembly == s_engineAssembly;
        }

        // A [Serializable] class of the program (the runtime's own collections other than List are not carried over).
        static bool IsUserSerializable(Type t)
        {
            return Attribute.IsDefined(t, typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out object m) ? m : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 8)
            {
                return v;
            }
            if (v is Delegate d)
            {
                return CopyDelegate(d, map);
            }
            if (t.IsValueType)
            {
                return v;
            }
            if (map.TryGetValue(v, out object done))
            {
                return done;
            }
            if (v is Array a)
            {
                Array na = (Array)a.Clone();
                map[v] = na;
                if (!t.GetElementType().IsPrimitive)
                {
                    for (int i = 0; i < na.Length; i++)
                    {
                        na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                    }
                }
                return na;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in list)
                {
                    nl.Add(CopyValue(e, map, depth + 1));
                }
                return nl;
            }
            if (IsUserSerializable(t) || t.Assembly == s_engineAssembly)
            {
                object n;
                try
                {
                    n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                }
                catch (Exception)
                {
                    return v;
                }
                // The copy is recorded before its fields are filled, so two fields that share one
                // object share one copy in the clone, and a cycle ends at the recorded copy. Unity
                // serializes such plain classes by value, so each field would get a separate copy.
                map[v] = n;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                    }
                }
                return n;
            }
            return v;
        }

        static Delegate CopyDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate[] parts = d.GetInvocationList();
            Delegate result = null;
            foreach (Delegate p in parts)
            {
                Delegate np = p;
                if (p.Target is Object o && map.TryGetValue(o, out object nt))
                {
                    np = Delegate.CreateDelegate(p.GetType(), nt, p.Method);
                }
                result = Delegate.Combine(result, np);
            }
            return result;
        }
    }
}

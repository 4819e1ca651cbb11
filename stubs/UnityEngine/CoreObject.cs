// Stand-in for the Unity engine (UnityEngine): the base Object, with Unity's null rules, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only None and DontSave exist here, with Unity's numbers; Unity's other flags, such as
    /// HideInHierarchy and HideAndDontSave, are absent.
    /// </summary>
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string nameValue = "";
        /// <summary>A component's name is its GameObject's.</summary>
        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : nameValue; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else nameValue = value; }
        }
        public HideFlags hideFlags;

        public int GetInstanceID() { return id; }
        /// <summary>
        /// Uses the short type name, so a GameObject named Cube prints as "Cube (GameObject)",
        /// whereas Unity prints the full name, "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Host.ScheduleDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Host.components)
                if (c is T t && Host.IsLive(c)) return t;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Component c in Host.components)
                if (c is T t && Host.IsLive(c)) list.Add(t);
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Clone(original, parent, position, rotation); }

        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            Host.deferAwake++;
            GameObject clone;
            try
            {
                clone = CloneObject(srcGo, map, made);
                clone.name = srcGo.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
                if (parent != null) clone.transform.SetParent(parent, false);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally { Host.deferAwake--; }
            Host.FlushAwake();
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = new GameObject(src.name);
            go.activeSelfValue = src.activeSelfValue;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabledValue;
                map[c] = nc;
                go.Attach(nc);
                nc.OnComponentAdded();
                Host.Activate(nc);
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                GameObject cc = CloneObject(child.gameObject, map, made);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !Serialized(f)) continue;
                    object v = f.GetValue(src);
                    if (!engine && !SerializableType(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(v, f.FieldType, map, depth, engine));
                }
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), true);
        }

        static bool SerializableType(Type t)
        {
            // Recursing into element types makes jagged arrays, multidimensional arrays and lists
            // of arrays or lists count as serializable here, although Unity's serializer skips
            // such nested collections.
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || t.IsSerializable;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth, bool engine)
        {
            if (v == null)
            {
                if (engine || depth > 6) return null;
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
                if (!type.IsValueType && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && type.IsSerializable)
                    return Activator.CreateInstance(type, true);
                return null;
            }
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type vt = v.GetType();
            if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), vt.GetElementType(), map, depth + 1, engine), i);
                return na;
            }
            if (v is IList list && vt.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(vt);
                Type et = vt.GetGenericArguments()[0];
                foreach (object e in list) nl.Add(CopyValue(e, et, map, depth + 1, engine));
                return nl;
            }
            // Nested plain classes are deep-copied only while depth is below 7. Past that, a value
            // keeps the source's reference and a null stays null. Unity's serializer goes down to
            // a depth of 10 before it stops.
            if (vt.IsSerializable && !(v is Delegate) && depth < 7)
            {
                object n = Activator.CreateInstance(vt, true);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}

// Stand-in of UnityEngine.Object (null semantics, Instantiate, Destroy) for running the game's scripts outside Unity (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Only DontSave counts here: a root with it stays when a level loads.
    [Flags]
    public enum HideFlags { DontSave = 1, HideInHierarchy = 2, HideInInspector = 4, NotEditable = 8, HideAndDontSave = DontSave | HideInHierarchy }

    public class Object
    {
        internal bool _destroyed;
        string _name;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value;
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object x, Object y) { bool a = IsNull(x), b = IsNull(y); return a || b ? a && b : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && _destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => GetType().Name + " " + name;
        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static Object Instantiate(Object original) => Cloner.Instantiate(original);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var o = Instantiate(original);
            var t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DestroyObject(Object obj) => Engine.Destroy(obj, 0);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static Object[] FindObjectsOfType(Type type) =>
            Engine.Roots.ToArray().SelectMany(r => r.Walk(true)).SelectMany(g => g._components.Prepend<Object>(g)).Where(type.IsInstanceOfType).ToArray();

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go._keep = true;
        }
    }

    // Instantiate: deep copy of a GameObject tree; serialized fields copied as Unity does, references inside the tree remapped.
    internal static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("Instantiate: no original (null or destroyed)");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            // Any other object gets a memberwise copy here that keeps the original's name, so
            // arrays, lists and class instances it refers to are shared with the original, whereas
            // Unity copies its serialized data into the clone and appends "(Clone)" to the name.
            if (src == null) return original.ShallowCopy();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(src, map);
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
            copy.name = src.name + "(Clone)";
            var t = copy.transform;
            t._lp = src.transform.position; t._lr = src.transform.rotation; t._ls = src.transform.localScale;
            Engine.Roots.Add(copy);
            Engine.Refresh(copy);
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { _activeSelf = src._activeSelf, _blank = src._blank, hideFlags = src.hideFlags };
            var st = src.transform;
            go.transform._lp = st._lp; go.transform._lr = st._lr; go.transform._ls = st._ls;
            map[src] = go; map[st] = go.transform;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var n = Engine.Create(c.GetType());
                go.Attach(n);
                if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
                map[c] = n;
            }
            foreach (var ch in st._children) go.transform.Adopt(CopyTree(ch.gameObject, map).transform);
            return go;
        }

        /// <summary>
        /// Every auto-property backing field counts as serialized here, unlike Unity, which copies
        /// one only when it is marked with SerializeField.
        /// </summary>
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.Name.EndsWith("k__BackingField"));

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    var v = CloneValue(f.GetValue(src), f.FieldType, map, out bool skip);
                    if (!skip) f.SetValue(dst, v);
                }
        }

        static object CloneValue(object v, Type ft, Dictionary<object, object> map, out bool skip)
        {
            skip = typeof(Delegate).IsAssignableFrom(ft) || ft.IsInterface || ft == typeof(object);
            // A null field stays null in the copy here, whereas Unity's serializer puts an empty
            // array or list, or a new instance of a serializable class, in its place.
            if (skip || v == null) return null;
            if (v is Object u) return map.TryGetValue(u, out var m) ? m : u;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var et = t.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), et, map, out _), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CloneValue(e, et, map, out _));
                return nl;
            }
            if (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))
            {
                var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map);
                return n;
            }
            skip = true;
            return null;
        }
    }
}

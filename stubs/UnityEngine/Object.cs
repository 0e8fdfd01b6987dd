// Stand-in for UnityEngine.Object: Unity's fake null, Instantiate (deep copy of a GameObject tree), Destroy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public virtual string name { get { return objName; } set { objName = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = Dead(a), bn = Dead(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives the name alone, where Unity's ToString also names the type in brackets after it.
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object o) { if (!Dead(o)) Engine.destroyQueue.Add(o); }
        public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
        /// <summary>
        /// Any object's GameObject is marked, where Unity keeps only root GameObjects and logs a
        /// warning for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { (o is Component c ? c.gameObject : (GameObject)o).kept = true; }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var c in Engine.ActiveComponents()) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        // Copies the GameObject tree of original (a GameObject or a component); returns the copy of original.
        public static Object Instantiate(Object original)
        {
            var comp = original as Component;
            var src = comp != null ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            var copies = new List<GameObject>();
            var root = CloneTree(src, map, copies);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map, 0);
            foreach (var go in copies) Engine.SyncSelf(go);
            return comp != null ? map[comp] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, Object> map, List<GameObject> copies)
        {
            var go = new GameObject(src.name);
            go.active = src.activeSelf;
            go.layer = src.layer;
            copies.Add(go);
            map[src] = go;
            map[src.transform] = go.transform;
            var t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).on = b.on;
                go.Attach(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.children)
            {
                var cc = CloneTree(ch.gameObject, map, copies).transform;
                cc.parentT = t;
                t.children.Add(cc);
            }
            return go;
        }

        // Unity's serialization rules: public or [SerializeField] fields (all fields of the engine's own components).
        static void CopyFields(object src, object dst, Type type, Dictionary<object, Object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool builtin = t.Namespace == "UnityEngine";
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !Serializable(f.FieldType)) continue;
                    if (!builtin && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Jagged arrays and lists of lists pass as serializable here, though Unity's
            // serializer does not copy nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsValueType || (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false));
        }

        static object CopyValue(object v, Dictionary<object, Object> map, int depth)
        {
            // A null stays null, where Unity's serializer gives a null field of a serializable
            // class type a new default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return na;
            }
            if (v is IList l)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in l) nl.Add(CopyValue(e, map, depth));
                return nl;
            }
            if (depth > 10) return null;
            var n = Activator.CreateInstance(t, true);
            CopyFields(v, n, t, map, depth + 1);
            return n;
        }
    }
}

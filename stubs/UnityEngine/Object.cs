// Stand-in for UnityEngine.Object (Unity is not rebuilt here): names, Instantiate and Destroy.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        public static Object Instantiate(Object original) { return Instantiate(original, null); }

        public static Object Instantiate(Object original, Transform parent)
        {
            if (original is GameObject go)
                return go.Clone(parent);
            if (original is Component c)
            {
                var copy = c.gameObject.Clone(parent);
                return copy.GetComponent(c.GetType());
            }
            return (Object)original.MemberwiseClone();
        }

        /// <summary>
        /// Takes effect at once; Unity waits until the frame ends.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null)) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.DestroyComponent();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// Includes inactive objects, unlike Unity, which skips them.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in GameObject.AllObjects)
            {
                var c = go.GetComponent(typeof(T));
                if (c != null) return c as T;
            }
            return null;
        }

        internal static object CopyFields(object from, object to)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, f.GetValue(from));
            return to;
        }
    }
}

// Stand-in for UnityEngine.GameObject: a named node with components, a Transform and an active flag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> AllObjects = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        private bool activeSelfFlag = true;
        internal ViewNode Source;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            if (inScene) AllObjects.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get { return activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            var before = AllActiveStates();
            activeSelfFlag = value;
            NotifyActiveChange(before);
        }

        internal Dictionary<MonoBehaviour, bool> AllActiveStates()
        {
            var states = new Dictionary<MonoBehaviour, bool>();
            foreach (var mb in GetComponentsInChildren<MonoBehaviour>(true))
                states[mb] = mb.isActiveAndEnabled;
            return states;
        }

        internal void NotifyActiveChange(Dictionary<MonoBehaviour, bool> before)
        {
            foreach (var pair in before)
            {
                var now = pair.Key.isActiveAndEnabled;
                if (now && !pair.Value) pair.Key.Activated();
                else if (!now && pair.Value) PlayerLoop.Call(pair.Key, "OnDisable");
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.Attach(this);
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.Register(mb);
                if (mb.isActiveAndEnabled) mb.Activated();
            }
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        /// <summary>The first component of the type on this object or the nearest active parent.</summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent(typeof(T)) : null;
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children.ToArray())
                Collect(child.gameObject, includeInactive, list);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                var root = AllObjects.FirstOrDefault(g => !g.destroyed && g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy);
                if (root == null) return null;
                var t = root.transform.Find(parts[1]);
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            return AllObjects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// Runs at once, unlike Unity, which destroys at the end of the frame.
        /// </summary>
        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) PlayerLoop.Unregister(mb, mb.isActiveAndEnabled);
            foreach (var c in components) c.destroyed = true;
            transform.SetParent(null);
            destroyed = true;
            AllObjects.Remove(this);
        }

        internal GameObject Clone(Transform parent)
        {
            if (Source != null)
                return View.Build(Source, parent);
            var copy = new GameObject(name);
            copy.activeSelfFlag = activeSelfFlag;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.localRotation = transform.localRotation;
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var c in components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                CopyFields(c, cc);
                copy.AttachComponent(cc);
            }
            foreach (var child in transform.children.ToArray())
                child.gameObject.Clone(copy.transform);
            return copy;
        }
    }
}

// Reads the views (prefabs) of the Unity stand-in. A view is a JSON tree:
//   { "name": "Window", "active": true,
//     "components": [ { "type": "UILabel", "fields": { "text": "Hello" } } ],
//     "children": [ ... ] }
// A field value is a string, number, bool, array, or { "ref": "child/path" } naming an object of the
// same view (a GameObject field gets the object, a component field its component of that type), or
// { "prefab": "Resources/path" } naming another view, as an inspector field holding a prefab asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal sealed class ViewNode
    {
        public JsonElement Json;
    }

    internal static class View
    {
        internal static GameObject LoadPrefab(string file)
        {
            var node = new ViewNode { Json = JsonDocument.Parse(File.ReadAllText(file)).RootElement };
            var prefab = new GameObject(node.Json.GetProperty("name").GetString(), false);
            prefab.Source = node;
            return prefab;
        }

        internal static GameObject Build(ViewNode node, Transform parent)
        {
            var pending = new List<Action<GameObject>>();
            var root = Create(node.Json, parent, pending);
            foreach (var fix in pending) fix(root);
            // Awake and OnEnable come after every field is set, as when Unity loads a prefab.
            foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                if (mb.isActiveAndEnabled) mb.Activated();
            root.Source = node;
            return root;
        }

        private static GameObject Create(JsonElement json, Transform parent, List<Action<GameObject>> pending)
        {
            var go = new GameObject(json.GetProperty("name").GetString());
            go.transform.SetParent(parent, false);
            if (json.TryGetProperty("active", out var active) && !active.GetBoolean())
                go.SetActive(false);
            if (json.TryGetProperty("components", out var comps))
            {
                foreach (var c in comps.EnumerateArray())
                {
                    var type = FindType(c.GetProperty("type").GetString());
                    var comp = (Component)Activator.CreateInstance(type, true);
                    comp.Attach(go);
                    go.components.Add(comp);
                    if (comp is MonoBehaviour mb) PlayerLoop.Register(mb);
                    if (c.TryGetProperty("fields", out var fields))
                        foreach (var f in fields.EnumerateObject())
                            SetMember(comp, f.Name, f.Value, pending);
                }
            }
            if (json.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray())
                    Create(child, go.transform, pending);
            return go;
        }

        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name) ?? asm.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) return t;
            }
            throw new InvalidOperationException("No component type " + name);
        }

        private static void SetMember(object target, string name, JsonElement value, List<Action<GameObject>> pending)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var field = t.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    Assign(field.FieldType, value, v => field.SetValue(target, v), pending);
                    return;
                }
                var prop = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (prop != null && prop.CanWrite)
                {
                    Assign(prop.PropertyType, value, v => prop.SetValue(target, v), pending);
                    return;
                }
            }
            throw new InvalidOperationException(target.GetType().Name + " has no member " + name);
        }

        private static void Assign(Type type, JsonElement value, Action<object> set, List<Action<GameObject>> pending)
        {
            if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("ref", out var path))
            {
                pending.Add(root => set(Resolve(root, path.GetString(), type)));
                return;
            }
            if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("prefab", out var asset))
            {
                set(Resources.Load(asset.GetString(), type));
                return;
            }
            if (value.ValueKind == JsonValueKind.Array && type != typeof(string) && type != typeof(Vector3))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
                var items = value.EnumerateArray().ToList();
                var slots = new object[items.Count];
                int done = 0;
                Action finish = () =>
                {
                    if (type.IsArray)
                    {
                        var arr = Array.CreateInstance(elementType, slots.Length);
                        for (int i = 0; i < slots.Length; i++) arr.SetValue(slots[i], i);
                        set(arr);
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(type);
                        foreach (var s in slots) list.Add(s);
                        set(list);
                    }
                };
                if (items.Count == 0) { finish(); return; }
                for (int i = 0; i < items.Count; i++)
                {
                    int index = i;
                    Assign(elementType, items[i], v => { slots[index] = v; if (++done == slots.Length) finish(); }, pending);
                }
                return;
            }
            set(Convert(type, value));
        }

        private static object Resolve(GameObject root, string path, Type type)
        {
            var t = path == "" || path == "." ? root.transform : root.transform.Find(path);
            if (t == null) throw new InvalidOperationException("No child " + path + " in view " + root.name);
            if (type == typeof(GameObject)) return t.gameObject;
            if (type == typeof(Transform)) return t;
            return t.gameObject.GetComponent(type);
        }

        private static object Convert(Type type, JsonElement value)
        {
            if (value.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            if (type == typeof(bool)) return value.GetBoolean();
            if (type.IsEnum) return Enum.Parse(type, value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText());
            if (type == typeof(Vector3))
            {
                var a = value.EnumerateArray().Select(e => e.GetSingle()).ToArray();
                return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0f);
            }
            if (type == typeof(object)) return value.ValueKind == JsonValueKind.String ? value.GetString() : (object)value.GetDouble();
            return System.Convert.ChangeType(value.GetDouble(), Nullable.GetUnderlyingType(type) ?? type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

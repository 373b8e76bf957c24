// Stand-in for Unity's Resources (UnityEngine): Load reads the prefab file
// <app folder>/Resources/<path>.json and keeps the built template (not in the scene) cached.
// Format: {"name", "active", "position", "rotation" (euler), "scale", "components": [{"type": ...,
// member: value}], "children": [...]}. A member value is a number, string, boolean, enum name,
// [x,y(,z(,w))] for vectors, colours, rects and (euler) rotations, a path in the prefab ("" the
// root, "a/b" a descendant) for a GameObject or Component, an array, or a nested object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
        private static Dictionary<string, Type> componentTypes;

        /// <summary>The template at path, or its component of the type; null when there is no such file.</summary>
        public static Object Load(string path, Type type)
        {
            // Unity loads assets built into the player from Resources folders. This stub instead
            // reads the JSON file the first time a path is loaded and afterwards returns the
            // cached template, so repeated loads give the same object, as in Unity.
            if (!cache.TryGetValue(path, out GameObject template))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file)) return null;
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                        template = Build(doc.RootElement);
                }
                catch (Exception e)
                {
                    Debug.LogError("Resources/" + path + ".json: " + e.Message);
                    return null;
                }
                cache[path] = template;
            }
            if (type.IsInstanceOfType(template)) return template;
            return typeof(Component).IsAssignableFrom(type) ? template.GetComponent(type) : null;
        }

        // First the objects and their components, then the members, so paths find the whole tree.
        private static GameObject Build(JsonElement json)
        {
            var members = new List<KeyValuePair<Component, JsonElement>>();
            GameObject root = BuildObject(json, null, members);
            foreach (KeyValuePair<Component, JsonElement> m in members)
                foreach (JsonProperty p in m.Value.EnumerateObject())
                    if (p.Name != "type") SetMember(m.Key, p.Name, p.Value, root);
            return root;
        }

        private static GameObject BuildObject(JsonElement json, Transform parent, List<KeyValuePair<Component, JsonElement>> members)
        {
            var go = new GameObject(json.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", true);
            Transform t = go.transform;
            if (parent != null) t.SetParent(parent, false);
            if (json.TryGetProperty("active", out JsonElement a)) go.SetActiveRaw(a.GetBoolean());
            if (json.TryGetProperty("position", out JsonElement pos)) t.localPosition = (Vector3)Convert(pos, typeof(Vector3), null);
            if (json.TryGetProperty("rotation", out JsonElement rot)) t.localRotation = (Quaternion)Convert(rot, typeof(Quaternion), null);
            if (json.TryGetProperty("scale", out JsonElement scale)) t.localScale = (Vector3)Convert(scale, typeof(Vector3), null);
            if (json.TryGetProperty("components", out JsonElement components))
                foreach (JsonElement c in components.EnumerateArray())
                {
                    Type type = ComponentType(c.GetProperty("type").GetString());
                    members.Add(new KeyValuePair<Component, JsonElement>(go.AddComponentRaw(type), c));
                }
            if (json.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) BuildObject(child, t, members);
            return go;
        }

        /// <summary>A component class by simple name, in the global namespace or UnityEngine.</summary>
        private static Type ComponentType(string name)
        {
            if (componentTypes == null)
                componentTypes = typeof(Resources).Assembly.GetTypes()
                    .Where(t => !t.IsNested && (t.Namespace == null || t.Namespace == "UnityEngine") && typeof(Component).IsAssignableFrom(t))
                    .ToDictionary(t => t.Name);
            if (componentTypes.TryGetValue(name, out Type type)) return type;
            throw new FormatException("no component type " + name);
        }

        /// <summary>Sets a field (of any access) or else a property with a setter, by name.</summary>
        private static void SetMember(object target, string name, JsonElement value, GameObject root)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, root));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, root));
                    return;
                }
            }
            throw new FormatException(target.GetType().Name + " has no field or property " + name);
        }

        private static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return Resolve(v.GetString(), type, root);
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                JsonElement[] items = v.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], element, root), i);
                return array;
            }
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
            if (v.ValueKind == JsonValueKind.Array)
            {
                float[] f = v.EnumerateArray().Select(e => e.GetSingle()).Concat(new float[4]).ToArray();
                bool hasAlpha = v.GetArrayLength() > 3;
                if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
                if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
                if (type == typeof(Vector4)) return new Vector4(f[0], f[1], f[2], f[3]);
                if (type == typeof(Rect)) return new Rect(f[0], f[1], f[2], f[3]);
                if (type == typeof(Quaternion)) return Quaternion.Euler(f[0], f[1], f[2]);
                if (type == typeof(Color)) return new Color(f[0], f[1], f[2], hasAlpha ? f[3] : 1f);
                if (type == typeof(Color32)) return new Color32((byte)f[0], (byte)f[1], (byte)f[2], hasAlpha ? (byte)f[3] : (byte)255);
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                object obj = Activator.CreateInstance(type, true);
                foreach (JsonProperty p in v.EnumerateObject()) SetMember(obj, p.Name, p.Value, root);
                return obj;
            }
            throw new FormatException("can't make a " + type.Name + " of " + v.GetRawText());
        }

        /// <summary>"" is the root, "a/b" a descendant; a Component type takes that object's component.</summary>
        private static Object Resolve(string path, Type type, GameObject root)
        {
            Transform found = path == "" ? root.transform : root.transform.Find(path);
            if (found == null) throw new FormatException("no object at path \"" + path + "\"");
            if (type == typeof(GameObject)) return found.gameObject;
            Component c = found.gameObject.GetComponent(type);
            if (c == null) throw new FormatException("no " + type.Name + " at path \"" + path + "\"");
            return c;
        }
    }
}

// Stand-in for UnityEngine (the Unity engine, not available here): Resources, loading the views (prefabs) shipped as text under
// <Application.dataPath>/Resources, and the other assets there as AssetFiles reads them (a ".mat" a Material). A view
// file "<path>.prefab" lists one object a line, by its path from the root, with its components:
// "Canvas/Dropdown/Button: UnityEngine.UI.Button". The first line names the root; "#" starts a comment. A line
// "path#member = value" sets a field or property of the first component of that object that has it, else of the object
// itself (its layer or tag), as a prefab holds its serialized values: "@path" names an object of the view (or the
// component of the member's type on it), and numbers, true/false, enum names, "(x, y)" or "(x, y, z)" and text are plain
// values. An array or list is "[item, item]", a serializable class "{field = value, field = value}", and a field of
// an asset type takes the name of an asset file, loaded from the data folder (or from the view's bundle).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text))
        {
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(m_Bytes); }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly Object m_Asset;

        internal ResourceRequest(Object asset)
        {
            m_Asset = asset;
        }

        public Object asset
        {
            get { return m_Asset; }
        }
    }

    public class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string root = Path.Combine(Application.dataPath, "Resources");
            string key = root + "|" + path + "|" + systemTypeInstance.Name;
            if (s_Loaded.TryGetValue(key, out Object cached) && cached != null)
            {
                return cached;
            }
            Object asset = null;
            string view = Path.Combine(root, path + ".prefab");
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) && File.Exists(view))
            {
                asset = ReadView(File.ReadAllLines(view), AssetFiles.FromDataFolder);
            }
            else if (systemTypeInstance != typeof(GameObject))
            {
                string dir = Path.GetDirectoryName(Path.Combine(root, path));
                // The first file Directory.GetFiles lists under this name is read, whatever other
                // files share the name, while Unity chooses among same-named assets by the
                // requested type.
                string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
                if (files.Length > 0)
                {
                    asset = AssetFiles.ToAsset(files[0], File.ReadAllBytes(files[0]), systemTypeInstance, AssetFiles.FromDataFolder);
                }
            }
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                s_Loaded[key] = asset;
            }
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The asset is loaded during this call and the request holds it at once, while Unity
            // loads it in the background over later frames.
            return new ResourceRequest(Load<T>(path));
        }

        /// <summary>
        /// Nothing is freed and s_Loaded keeps the asset, so a later Load of the same path and type
        /// returns this same object, while Unity unloads the asset and a later Load reads it again.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        internal static GameObject ReadView(string[] lines, Func<string, Type, Object> load)
        {
            GameObject root = null;
            List<string> assignments = new List<string>();
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                int hash = line.IndexOf('#');
                if (hash > 0 && line.IndexOf('=') > hash)
                {
                    assignments.Add(line);
                    continue;
                }
                int colon = line.IndexOf(':');
                string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                GameObject go;
                if (root == null)
                {
                    go = root = new GameObject(path, true, typeof(Transform));
                }
                else
                {
                    int slash = path.LastIndexOf('/');
                    Transform parent = slash < 0 ? root.transform : root.transform.Find(path.Substring(0, slash));
                    go = new GameObject(path.Substring(slash + 1), true, typeof(Transform));
                    go.transform.SetParentSilently(parent, false);
                }
                if (colon < 0)
                {
                    continue;
                }
                foreach (string typeName in line.Substring(colon + 1).Split(','))
                {
                    if (typeName.Trim().Length > 0)
                    {
                        go.AddComponent(FindType(typeName.Trim()));
                    }
                }
            }
            foreach (string line in assignments)
            {
                Assign(root, line, load);
            }
            return root;
        }

        private static void Assign(GameObject root, string line, Func<string, Type, Object> load)
        {
            int hash = line.IndexOf('#');
            int equals = line.IndexOf('=', hash);
            string path = line.Substring(0, hash).Trim();
            string member = line.Substring(hash + 1, equals - hash - 1).Trim();
            string value = line.Substring(equals + 1).Trim();
            GameObject go = FindInView(root, path);
            foreach (Component c in go.GetComponents<Component>())
            {
                if (SetMember(root, c, member, value, load))
                {
                    return;
                }
            }
            if (!SetMember(root, go, member, value, load))
            {
                throw new ArgumentException("View member not found: " + path + "#" + member);
            }
        }

        private static bool SetMember(GameObject root, object target, string member, string value, Func<string, Type, Object> load)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo field = t.GetField(member, flags);
                if (field != null)
                {
                    field.SetValue(target, ParseValue(root, value, field.FieldType, load));
                    return true;
                }
                PropertyInfo property = t.GetProperty(member, flags);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, ParseValue(root, value, property.PropertyType, load));
                    return true;
                }
            }
            return false;
        }

        private static GameObject FindInView(GameObject root, string path)
        {
            Transform found = path == root.name ? root.transform : root.transform.Find(path);
            if (found == null)
            {
                throw new ArgumentException("View object not found: " + path);
            }
            return found.gameObject;
        }

        private static object ParseValue(GameObject root, string value, Type type, Func<string, Type, Object> load)
        {
            if (value.StartsWith("@"))
            {
                GameObject target = FindInView(root, value.Substring(1).Trim());
                return type == typeof(GameObject) ? target : (object)target.GetComponent(type);
            }
            if (type == typeof(string))
            {
                return value;
            }
            Type element = JsonUtility.ElementType(type);
            if (element != null)
            {
                List<object> items = new List<object>();
                foreach (string item in Split(value))
                {
                    items.Add(ParseValue(root, item, element, load));
                }
                return JsonUtility.Collection(type, element, items);
            }
            if (value.StartsWith("{"))
            {
                object obj = ObjectCloner.NewInstance(type);
                foreach (string pair in Split(value))
                {
                    int equals = pair.IndexOf('=');
                    if (!SetMember(root, obj, pair.Substring(0, equals).Trim(), pair.Substring(equals + 1).Trim(), load))
                    {
                        throw new ArgumentException("View member not found: " + type.Name + " " + pair);
                    }
                }
                return obj;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object asset = load(value, type);
                if (asset == null)
                {
                    throw new ArgumentException("View asset not found: " + value);
                }
                return asset;
            }
            if (type == typeof(bool))
            {
                return bool.Parse(value);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                string[] parts = value.Trim('(', ')').Split(',');
                float[] n = new float[3];
                for (int i = 0; i < parts.Length && i < 3; i++)
                {
                    n[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
                }
                return type == typeof(Vector2) ? (object)new Vector2(n[0], n[1]) : new Vector3(n[0], n[1], n[2]);
            }
            if (type == typeof(AnimationCurve))
            {
                // Keys one after another: (time, value) or (time, value, inTangent, outTangent).
                List<Keyframe> keys = new List<Keyframe>();
                foreach (string key in value.Split(')', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    float[] n = Array.ConvertAll(key.TrimStart('(').Split(','), part => float.Parse(part, CultureInfo.InvariantCulture));
                    keys.Add(n.Length >= 4 ? new Keyframe(n[0], n[1], n[2], n[3]) : new Keyframe(n[0], n[1]));
                }
                return new AnimationCurve(keys.ToArray());
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        // The items of "[a, b]" or "{a, b}", split at the commas outside brackets.
        private static List<string> Split(string value)
        {
            List<string> items = new List<string>();
            string inner = value.Substring(1, value.Length - 2);
            int depth = 0;
            int start = 0;
            for (int i = 0; i <= inner.Length; i++)
            {
                if (i == inner.Length || inner[i] == ',' && depth == 0)
                {
                    string item = inner.Substring(start, i - start).Trim();
                    if (item.Length > 0)
                    {
                        items.Add(item);
                    }
                    start = i + 1;
                }
                else if ("([{".IndexOf(inner[i]) >= 0)
                {
                    depth++;
                }
                else if (")]}".IndexOf(inner[i]) >= 0)
                {
                    depth--;
                }
            }
            return items;
        }

        private static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out Type found))
            {
                return found;
            }
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = assembly.GetType(name);
                if (found != null)
                {
                    break;
                }
            }
            if (found == null)
            {
                throw new ArgumentException("View component type not found: " + name);
            }
            s_Types[name] = found;
            return found;
        }
    }
}

// Stand-in for the Unity engine's Resources folder. Resources.Load(path) reads Resources/path.*:
// .xml a TextAsset, .wav an AudioClip (its length from the header), .prefab a GameObject kept out
// of the scene until instantiated, .asset a ScriptableObject. Prefabs and assets are XML: a child
// GameObject element is a child object, any other element a component or item of that type whose
// attributes set its fields (a field that holds a Transform, GameObject or component takes a path
// inside the prefab); "size" gives a RectTransform of that size.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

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
            Object asset;
            if (path == null)
                return null;
            if (!EngineHost.LoadedResources.TryGetValue(path, out asset))
            {
                string full = Path.Combine(EngineHost.ResourcesPath, path);
                string dir = Path.GetDirectoryName(full);
                // Only the first file found under the name is read, so a second asset of the same
                // name but another type is never loaded. Unity's Load(path, type) picks the asset
                // of the asked type.
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
                asset = file == null ? null : Read(file);
                if (asset != null)
                    asset.name = Path.GetFileName(path);
                EngineHost.LoadedResources[path] = asset;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        private static Object Read(string file)
        {
            switch (Path.GetExtension(file))
            {
                case ".xml":
                case ".txt":
                    return new TextAsset { m_text = File.ReadAllText(file) };
                case ".wav":
                    return new AudioClip { length = WavLength(File.ReadAllBytes(file)) };
                case ".prefab":
                case ".asset":
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);
                    List<Action<GameObject>> links = new List<Action<GameObject>>();
                    object built = Build(doc.DocumentElement, null, links);
                    GameObject root = built as GameObject;
                    foreach (Action<GameObject> link in links)
                        link(root);
                    return (Object)built;
                default:
                    return null;
            }
        }

        private static float WavLength(byte[] wav)
        {
            int channels = 1, rate = 8000, bits = 8, data = 0;
            for (int pos = 12; pos + 8 <= wav.Length;)
            {
                string id = Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(wav, pos + 10);
                    rate = BitConverter.ToInt32(wav, pos + 12);
                    bits = BitConverter.ToInt16(wav, pos + 22);
                }
                else if (id == "data")
                {
                    data = size;
                }
                pos += 8 + size + (size & 1);
            }
            return (float)data / (rate * channels * (bits / 8));
        }

        private static Type FindType(string name)
        {
            Type type;
            if (!s_types.TryGetValue(name, out type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .FirstOrDefault(t => t.Name == name && (typeof(Object).IsAssignableFrom(t) || t.Namespace == "UnityEngine"));
                s_types[name] = type ?? throw new TypeLoadException("no type " + name + " for a resource");
            }
            return type;
        }

        /// <summary>Builds the element: a GameObject with its children and components, or an item.</summary>
        private static object Build(XmlElement e, Transform parent, List<Action<GameObject>> links)
        {
            if (e.Name != "GameObject")
            {
                object item = Activator.CreateInstance(FindType(e.Name), true);
                Fill(item, e, parent, links);
                return item;
            }
            string size = e.GetAttribute("size");
            GameObject go = new GameObject(e.GetAttribute("name"), size.Length > 0, false);
            if (size.Length > 0)
                ((RectTransform)go.transform).m_size = (Vector2)ParseVector(size);
            if (e.HasAttribute("tag"))
                go.tag = e.GetAttribute("tag");
            go.m_activeSelf = e.GetAttribute("active") != "false";
            if (e.HasAttribute("position"))
                go.transform.m_localPosition = ParseVector(e.GetAttribute("position"));
            if (parent != null)
            {
                go.transform.m_parent = parent;
                parent.m_children.Add(go.transform);
            }
            foreach (XmlElement child in e.ChildNodes.OfType<XmlElement>())
            {
                if (child.Name == "GameObject")
                {
                    Build(child, go.transform, links);
                }
                else
                {
                    Component c = go.AddComponent(FindType(child.Name));
                    Fill(c, child, go.transform, links);
                }
            }
            return go;
        }

        /// <summary>Attributes set fields; child elements are items added to the list of their type.</summary>
        private static void Fill(object target, XmlElement e, Transform owner, List<Action<GameObject>> links)
        {
            foreach (XmlAttribute a in e.Attributes)
            {
                FieldInfo f = FindField(target.GetType(), a.Name);
                if (f != null)
                    SetField(target, f, a.Value, owner, links);
                else if (a.Name == "name" && target is Object o)
                    o.name = a.Value;
                else
                    throw new MissingFieldException(target.GetType().Name, a.Name);
            }
            object holder = target is Animation anim ? anim.m_player : target is Animator animator ? animator.m_player : target;
            foreach (XmlElement child in e.ChildNodes.OfType<XmlElement>())
            {
                object item = Build(child, owner, links);
                FieldInfo list = EngineHost.Fields(holder.GetType(), null).First(f => f.FieldType.IsGenericType
                    && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)
                    && f.FieldType.GetGenericArguments()[0].IsInstanceOfType(item));
                ((IList)list.GetValue(holder)).Add(item);
            }
        }

        private static FieldInfo FindField(Type type, string name)
        {
            return EngineHost.Fields(type, null).FirstOrDefault(f => f.Name == name);
        }

        private static void SetField(object target, FieldInfo f, string value, Transform owner, List<Action<GameObject>> links)
        {
            Type t = f.FieldType;
            if (t == typeof(string))
                f.SetValue(target, value);
            else if (t == typeof(bool))
                f.SetValue(target, bool.Parse(value));
            else if (t == typeof(int) || t == typeof(float))
                f.SetValue(target, Convert.ChangeType(value, t, CultureInfo.InvariantCulture));
            else if (t.IsEnum)
                f.SetValue(target, Enum.Parse(t, value));
            else if (t == typeof(Vector3))
                f.SetValue(target, ParseVector(value));
            else if (t == typeof(Vector2))
                f.SetValue(target, (Vector2)ParseVector(value));
            else if (t == typeof(Color))
            {
                float[] c = ParseFloats(value);
                f.SetValue(target, new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f));
            }
            else if (t == typeof(Sprite))
                f.SetValue(target, new Sprite { name = value });
            else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                // A path inside the prefab, linked once the whole prefab is built.
                links.Add(root =>
                {
                    Transform found = value.Length == 0 ? root.transform : root.transform.Find(value);
                    if (found == null)
                        throw new ArgumentException("no " + value + " in prefab " + root.name);
                    f.SetValue(target, t == typeof(GameObject) ? found.gameObject : t == typeof(Transform) ? found : (object)found.GetComponent(t));
                });
            }
            else
                f.SetValue(target, Load(value, t));
        }

        private static float[] ParseFloats(string value)
        {
            return value.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        private static Vector3 ParseVector(string value)
        {
            float[] v = ParseFloats(value);
            return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
        }
    }
}

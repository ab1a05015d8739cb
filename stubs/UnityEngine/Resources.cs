// Stands in for Unity's UnityEngine.Resources: assets under the Resources root, loaded by path
// without extension ("Data/Stage/Stage1"). Paths match files case-insensitively.
//
// Root: Resources.RootPath (not Unity API), by default <AppContext.BaseDirectory>/Resources, where the
// build copies src/Resources. Load<T>(path):
//   TextAsset              <path>.json, .txt, .bytes, .csv or .xml: its text and bytes
//   ScriptableObject type  <path>.json filled into CreateInstance-like new instance (Unity field rules,
//                          see UnitySerialization; keys are the field names), then OnAfterDeserialize,
//                          Awake, OnEnable
//   GameObject             <path>.prefab.json: a prefab description (below), built once as an asset that
//                          is never live; Instantiate makes live copies, as in Unity
//   a Component type       the component of that type on the root of the prefab at <path>
//   other engine assets    (Sprite, AudioClip, Material, Texture2D, Font, RuntimeAnimatorController...):
//                          <path>.asset.json filled into a new one if that file exists (e.g. the parameters
//                          and states of an animator controller, the length of a clip), else a blank
//                          placeholder named after the last part of the path (the art is not here)
//   missing data           null
// The same path and type give the same object each time. LoadAll<T>(folder) loads every file under
// the folder (and its subfolders) that loads as T (for engine assets: any file that is not JSON data,
// e.g. an art file's name, and *.asset.json). A texture cut into sprites (Unity's Multiple sprite mode)
// is <path>.sprites.json, the list of its sprites' names: LoadAll<Sprite>(path) gives a blank sprite
// of each name, as Unity gives the texture's sprites.
//
// Prefab description (<path>.prefab.json), a GameObject tree:
//   {
//     "name": "Bullet",                 optional, default: the file name
//     "active": true,                   optional, default true
//     "tag": "Untagged", "layer": 13,   optional
//     "position": [0, 0, 0],            local position, optional
//     "rotation": [0, 0, 90],           local Euler angles, optional
//     "scale": [1, 1, 1],               local scale, optional
//     "rectTransform": false,           true for UI objects (a RectTransform)
//     "components": [
//       { "type": "ObmeRix.Bullet",     full type name (or a UnityEngine / UnityEngine.UI short name)
//         "enabled": true,              optional, for Behaviours
//         "fields": {                   serialized fields by name (a property of an engine component,
//           "Speed": 4.5,                 e.g. "size" of a BoxCollider2D, also works; "m_" may be left off)
//           "Target": { "$ref": "Muzzle/Flash" },                          object of this prefab by path
//           "Body": { "$ref": "", "component": "UnityEngine.SpriteRenderer" }, with a component type
//           "Icon": "Sprites/Icons/Bullet",                                 an asset: Resources path
//           "Hit": { "$resource": "Prefabs/Hit" }                           the same, spelled out
//         } }
//     ],
//     "children": [ { ...the same... } ]
//   }
// A child may be another prefab placed in this one (Unity's nested prefab): { "prefab": "Prefabs/NPC/Jack",
// "name": ..., "position": ..., "active": ... } builds that prefab's tree there, its "$ref"s relative to it.
// "$ref" paths are relative to the prefab root ("" is the root, "A/B" a grandchild); the field's type
// decides whether the GameObject or one of its components is meant (or "component" says which).
// Vectors and colors are arrays ([x, y, z], [r, g, b, a]), objects ({"x": 1}) or "#RRGGBBAA".
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class Resources
    {
        static string s_RootPath;
        static Dictionary<string, string> s_Index;
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml" };

        /// <summary>Not Unity API: the folder Resources loads from.</summary>
        public static string RootPath
        {
            get { return s_RootPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set
            {
                s_RootPath = value;
                ResetCache();
            }
        }

        internal static void ResetCache()
        {
            foreach (Object asset in s_Cache.Values)
            {
                if (asset is GameObject go) EngineLoop.DestroyNow(go);
            }
            s_Cache.Clear();
            s_Index = null;
        }

        // Relative paths (lower case, '/' separated, with extension) to the files under the root.
        static Dictionary<string, string> Index
        {
            get
            {
                if (s_Index == null)
                {
                    s_Index = new Dictionary<string, string>();
                    string root = RootPath;
                    if (Directory.Exists(root))
                    {
                        foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                        {
                            string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                            s_Index[rel.ToLowerInvariant()] = file;
                        }
                    }
                }
                return s_Index;
            }
        }

        static string FindFile(string path, string extension)
        {
            string file;
            return Index.TryGetValue((path + extension).ToLowerInvariant(), out file) ? file : null;
        }

        static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            string key = systemTypeInstance.FullName + "|" + path.ToLowerInvariant();
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached != null) return cached;
            Object asset = LoadUncached(path, systemTypeInstance);
            if (asset != null) s_Cache[key] = asset;
            return asset;
        }

        static Object LoadUncached(string path, Type type)
        {
            if (type == typeof(GameObject)) return LoadPrefab(path);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = (GameObject)Load(path, typeof(GameObject));
                return prefab != null ? prefab.GetComponent(type) : null;
            }
            if (typeof(TextAsset).IsAssignableFrom(type)) return LoadText(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = FindFile(path, ".json");
                return file != null ? LoadData(file, type, NameOf(path)) : null;
            }
            if (type == typeof(Object))
            {
                if (FindFile(path, ".prefab.json") != null) return Load(path, typeof(GameObject));
                return Load(path, typeof(TextAsset));
            }
            string description = FindFile(path, ".asset.json");
            if (description != null) return LoadData(description, type, NameOf(path));
            if (type.IsAbstract) return null;
            return Placeholder(type, NameOf(path));
        }

        static string NameOf(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        static Object Placeholder(Type type, string name)
        {
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        static TextAsset LoadText(string path)
        {
            foreach (string extension in s_TextExtensions)
            {
                string file = FindFile(path, extension);
                if (file == null) continue;
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = NameOf(path);
                return asset;
            }
            return null;
        }

        static Object LoadData(string file, Type type, string name)
        {
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            JsonSerializer serializer = JsonSerializer.Create(UnitySerialization.Settings(ResolveAsset));
            using (JsonReader reader = new JsonTextReader(new StreamReader(file)))
            {
                serializer.Populate(reader, asset);
            }
            UnitySerialization.FillEmpty(asset);
            if (asset is ISerializationCallbackReceiver receiver) receiver.OnAfterDeserialize();
            if (asset is ScriptableObject)
            {
                EngineLoop.SendMessage(asset, "Awake");
                EngineLoop.SendMessage(asset, "OnEnable");
            }
            return asset;
        }

        // An asset reference inside data: "path" or {"$resource": "path"}.
        static Object ResolveAsset(JToken token, Type type)
        {
            string path = null;
            if (token.Type == JTokenType.String) path = token.Value<string>();
            else if (token.Type == JTokenType.Object && token["$resource"] != null) path = token["$resource"].Value<string>();
            if (string.IsNullOrEmpty(path)) return null;
            return Load(path, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object asset in LoadAll(path, typeof(T))) result.Add((T)asset);
            return result.ToArray();
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            string sheet = FindFile(path, ".sprites.json");
            if (sheet != null && systemTypeInstance.IsAssignableFrom(typeof(Sprite)))
            {
                return LoadSheet(path, sheet);
            }
            string prefix = path.Length == 0 ? "" : path.ToLowerInvariant() + "/";
            List<Object> result = new List<Object>();
            HashSet<string> seen = new HashSet<string>();
            List<string> files = new List<string>(Index.Keys);
            files.Sort(StringComparer.Ordinal);
            foreach (string rel in files)
            {
                if (!rel.StartsWith(prefix)) continue;
                string assetPath = StripExtension(rel);
                if (!seen.Add(assetPath)) continue;
                if (!IsCandidate(rel, systemTypeInstance)) continue;
                Object asset = Load(assetPath, systemTypeInstance);
                if (asset != null) result.Add(asset);
            }
            return result.ToArray();
        }

        // The sprites of a texture cut into sprites, one placeholder each, the same objects each time.
        static Object[] LoadSheet(string path, string file)
        {
            List<Object> result = new List<Object>();
            foreach (string name in JArray.Parse(File.ReadAllText(file)).Values<string>())
            {
                string key = typeof(Sprite).FullName + "|" + path.ToLowerInvariant() + "#" + name;
                Object sprite;
                if (!s_Cache.TryGetValue(key, out sprite) || sprite == null)
                {
                    sprite = Placeholder(typeof(Sprite), name);
                    s_Cache[key] = sprite;
                }
                result.Add(sprite);
            }
            return result.ToArray();
        }

        static string StripExtension(string rel)
        {
            if (rel.EndsWith(".prefab.json")) return rel.Substring(0, rel.Length - ".prefab.json".Length);
            if (rel.EndsWith(".asset.json")) return rel.Substring(0, rel.Length - ".asset.json".Length);
            int dot = rel.LastIndexOf('.');
            int slash = rel.LastIndexOf('/');
            return dot > slash ? rel.Substring(0, dot) : rel;
        }

        static bool IsCandidate(string rel, Type type)
        {
            bool prefab = rel.EndsWith(".prefab.json");
            bool asset = rel.EndsWith(".asset.json");
            bool data = !prefab && !asset && Array.Exists(s_TextExtensions, e => rel.EndsWith(e));
            if (type == typeof(Object)) return true;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return prefab;
            if (typeof(TextAsset).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type)) return data;
            return asset || (!prefab && !rel.EndsWith(".json"));
        }

        // ---- prefabs ----

        static GameObject LoadPrefab(string path)
        {
            string file = FindFile(path, ".prefab.json");
            if (file == null) return null;
            JObject root = JObject.Parse(File.ReadAllText(file));
            List<KeyValuePair<Component, JObject>> pending = new List<KeyValuePair<Component, JObject>>();
            GameObject prefab = BuildNode(root, null, NameOf(path), pending);
            foreach (KeyValuePair<Component, JObject> p in pending)
            {
                FillComponent(p.Key, p.Value, prefab, file);
            }
            return prefab;
        }

        static GameObject BuildNode(JObject node, Transform parent, string defaultName, List<KeyValuePair<Component, JObject>> pending)
        {
            string nestedFile = node["prefab"] != null ? FindFile(node.Value<string>("prefab"), ".prefab.json") : null;
            if (nestedFile != null)
            {
                JObject nested = JObject.Parse(File.ReadAllText(nestedFile));
                foreach (JProperty placed in node.Properties()) if (placed.Name != "prefab") nested[placed.Name] = placed.Value;
                List<KeyValuePair<Component, JObject>> nestedPending = new List<KeyValuePair<Component, JObject>>();
                GameObject nestedRoot = BuildNode(nested, parent, NameOf(node.Value<string>("prefab")), nestedPending);
                foreach (KeyValuePair<Component, JObject> p in nestedPending) FillComponent(p.Key, p.Value, nestedRoot, nestedFile);
                return nestedRoot;
            }
            string name = node.Value<string>("name") ?? defaultName;
            bool rect = node.Value<bool?>("rectTransform") ?? false;
            GameObject go = new GameObject(name, rect, true);
            go.m_ActiveSelf = node.Value<bool?>("active") ?? true;
            if (node["tag"] != null) go.tag = node.Value<string>("tag");
            if (node["layer"] != null) go.layer = node.Value<int>("layer");
            JsonSerializer plain = JsonSerializer.Create(UnitySerialization.Settings(null));
            Transform t = go.m_Transform;
            if (node["position"] != null) t.m_LocalPosition = node["position"].ToObject<Vector3>(plain);
            if (node["rotation"] != null) t.m_LocalRotation = Quaternion.Euler(node["rotation"].ToObject<Vector3>(plain));
            if (node["scale"] != null) t.m_LocalScale = node["scale"].ToObject<Vector3>(plain);
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }

            JArray components = node["components"] as JArray;
            if (components != null)
            {
                foreach (JObject c in components)
                {
                    Type type = FindType(c.Value<string>("type"));
                    if (type == null)
                    {
                        Debug.LogError(string.Format("Prefab '{0}': unknown component type '{1}'.", name, c.Value<string>("type")));
                        continue;
                    }
                    Component component;
                    if (type == typeof(Transform) || type == typeof(RectTransform)) component = t;
                    else
                    {
                        component = (Component)Activator.CreateInstance(type, true);
                        component.m_GameObject = go;
                        go.m_Components.Add(component);
                    }
                    pending.Add(new KeyValuePair<Component, JObject>(component, c));
                }
            }

            JArray children = node["children"] as JArray;
            if (children != null)
            {
                foreach (JObject child in children) BuildNode(child, t, "GameObject", pending);
            }
            return go;
        }

        static void FillComponent(Component component, JObject description, GameObject prefab, string file)
        {
            if (description["enabled"] != null && component is Behaviour behaviour)
            {
                behaviour.enabled = description.Value<bool>("enabled");
            }
            if (description["enabled"] != null && component is Renderer renderer)
            {
                renderer.enabled = description.Value<bool>("enabled");
            }
            JsonSerializer serializer = JsonSerializer.Create(UnitySerialization.Settings((token, type) => ResolvePrefabReference(token, type, prefab)));
            JObject fields = description["fields"] as JObject;
            if (fields != null)
            {
                foreach (JProperty field in fields.Properties())
                {
                    if (!SetMember(component, field.Name, field.Value, serializer))
                    {
                        Debug.LogWarning(string.Format("Prefab {0}: {1} has no field '{2}'.", file, component.GetType().Name, field.Name));
                    }
                }
            }
            UnitySerialization.FillEmpty(component);
        }

        static bool SetMember(object target, string name, JToken value, JsonSerializer serializer)
        {
            string altName = name.Length > 0 ? "m_" + char.ToUpperInvariant(name[0]) + name.Substring(1) : name;
            foreach (System.Reflection.FieldInfo f in UnitySerialization.SerializedFields(target.GetType()))
            {
                if (f.Name == name || f.Name == altName)
                {
                    f.SetValue(target, value.ToObject(f.FieldType, serializer));
                    return true;
                }
            }
            System.Reflection.PropertyInfo p = target.GetType().GetProperty(name);
            if (p != null && p.CanWrite)
            {
                p.SetValue(target, value.ToObject(p.PropertyType, serializer));
                return true;
            }
            return false;
        }

        static Object ResolvePrefabReference(JToken token, Type type, GameObject prefab)
        {
            if (token.Type == JTokenType.Object && token["$ref"] != null)
            {
                string refPath = token.Value<string>("$ref") ?? "";
                Transform target = refPath.Length == 0 ? prefab.m_Transform : prefab.m_Transform.Find(refPath);
                if (target == null) return null;
                string componentName = token.Value<string>("component");
                Type wanted = componentName != null ? FindType(componentName) : type;
                if (wanted == null || wanted == typeof(GameObject) || wanted == typeof(Object)) return target.m_GameObject;
                return target.m_GameObject.GetComponent(wanted);
            }
            return ResolveAsset(token, type);
        }

        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type type;
            if (s_Types.TryGetValue(name, out type)) return type;
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(name) ?? assembly.GetType("UnityEngine." + name) ?? assembly.GetType("UnityEngine.UI." + name);
                if (type != null) break;
            }
            s_Types[name] = type;
            return type;
        }
    }
}

// Not Unity API: Unity's serialization rules, which the stand-in follows wherever Unity serializes.
// A field is serialized when it is an instance field that is public or marked [SerializeField], not
// [NonSerialized], static, readonly or const, and of a serializable type: primitive, enum, string,
// a UnityEngine.Object reference, a [Serializable] class or struct outside the System namespaces
// (Unity's own structs - Vector3, Color... - are), or a one-dimensional array / List<T> of those.
// Serialized class fields are copied by value using the declared type; Object references are kept
// (or remapped). Null strings, arrays, lists and class fields come out empty, as Unity's do.
// Instantiate copies fields with these rules; Resources and JsonUtility read and write JSON with them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class UnitySerialization
    {
        const int MaxDepth = 10;

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        public static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType);
        }

        public static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            string ns = t.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System.")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // The serialized fields of a type, base classes first (up to UnityEngine.Object).
        public static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields)) return fields;
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            List<FieldInfo> result = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerializedField(f)) result.Add(f);
                }
            }
            fields = result.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        // ---- copying (Instantiate) ----

        static readonly Dictionary<Type, bool> s_PlainStructs = new Dictionary<Type, bool>();

        // A struct that holds no references (Vector3, Color, Rect, LayerMask...): copied as a value.
        static bool IsPlainStruct(Type type)
        {
            bool plain;
            if (s_PlainStructs.TryGetValue(type, out plain)) return plain;
            plain = true;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && ft != type && IsPlainStruct(ft)))) plain = false;
            }
            s_PlainStructs[type] = plain;
            return plain;
        }

        // A new object as Unity's deserializer makes it: through the parameterless constructor when
        // there is one, else without running any constructor.
        public static object CreateInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        public static void CopyFields(object source, object target, IDictionary<Object, Object> map)
        {
            CopyFields(source, target, map, 0);
        }

        // Unity tells a receiver before its fields are read and after they are written.
        static void CopyFields(object source, object target, IDictionary<Object, Object> map, int depth)
        {
            if (source is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth));
            }
            if (target is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
        }

        static object CopyValue(object value, Type type, IDictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object obj = value as Object;
                if (ReferenceEquals(obj, null)) return null;
                Object mapped;
                if (map != null && map.TryGetValue(obj, out mapped)) return mapped;
                return obj;
            }
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type == typeof(string)) return value ?? "";
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array source = value as Array;
                Array copy = Array.CreateInstance(element, source != null ? source.Length : 0);
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), element, map, depth), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                if (value is IList source)
                {
                    foreach (object item in source) copy.Add(CopyValue(item, element, map, depth));
                }
                return copy;
            }
            if (type.IsValueType && IsPlainStruct(type)) return value;
            if (depth >= MaxDepth) return type.IsValueType ? Activator.CreateInstance(type) : null;
            object result = CreateInstance(type);
            if (value != null) CopyFields(value, result, map, depth + 1);
            else FillEmpty(result, depth + 1);
            return result;
        }

        // Gives null strings, arrays, lists and serializable class fields an empty value, as Unity's
        // deserialization does.
        public static void FillEmpty(object target) { FillEmpty(target, 0); }

        static void FillEmpty(object target, int depth)
        {
            if (depth >= MaxDepth) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t)) continue;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (!t.IsValueType)
                {
                    object value = CreateInstance(t);
                    FillEmpty(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        // ---- JSON ----

        // Settings for reading and writing Unity-serialized data with Newtonsoft.Json. References to
        // engine objects are read through the resolver: a string "path" or {"$resource": "path"} loads
        // with Resources.Load; {"$ref": "child/path"} (prefabs only) names an object of the same prefab.
        public static JsonSerializerSettings Settings(Func<JToken, Type, Object> resolveReference)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = new UnityContractResolver(),
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                NullValueHandling = NullValueHandling.Include,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            };
            settings.Converters.Add(new UnityObjectConverter(resolveReference));
            settings.Converters.Add(new UnityStructConverter());
            return settings;
        }

        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (IsUnityType(objectType))
                {
                    List<MemberInfo> members = new List<MemberInfo>();
                    foreach (FieldInfo f in SerializedFields(objectType)) members.Add(f);
                    return members;
                }
                return base.GetSerializableMembers(objectType);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo && IsUnityType(member.DeclaringType))
                {
                    property.Readable = true;
                    property.Writable = true;
                    property.Ignored = false;
                }
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }

            // Engine objects and [Serializable] classes follow Unity's field rules; anything else
            // (types marked up for Newtonsoft, dictionaries...) follows Newtonsoft's own.
            static bool IsUnityType(Type t)
            {
                if (t == null) return false;
                if (t.IsDefined(typeof(JsonObjectAttribute), true)) return false;
                if (typeof(Object).IsAssignableFrom(t)) return true;
                string ns = t.Namespace ?? "";
                if (ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Newtonsoft")) return false;
                return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum;
            }
        }

        sealed class UnityObjectConverter : JsonConverter
        {
            readonly Func<JToken, Type, Object> m_Resolve;

            public UnityObjectConverter(Func<JToken, Type, Object> resolve) { m_Resolve = resolve; }

            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            // Engine objects inside data are written as their name (Unity's JsonUtility writes an
            // instance id, which means nothing outside the running player either).
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                Object obj = value as Object;
                if (obj == null) writer.WriteNull();
                else writer.WriteValue(obj.name);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type == JTokenType.Null) return null;
                return m_Resolve != null ? m_Resolve(token, objectType) : null;
            }
        }

        // Vectors, colors and rects may be written as arrays ([x, y, z]) or objects ({"x": ...});
        // colors also as "#RRGGBB" or "#RRGGBBAA".
        sealed class UnityStructConverter : JsonConverter
        {
            public override bool CanWrite { get { return false; } }

            public override bool CanConvert(Type t)
            {
                return t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Quaternion) || t == typeof(Vector2Int) || t == typeof(Rect);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                float[] v = new float[4];
                if (t == typeof(Color) || t == typeof(Quaternion)) v[3] = 1f;
                if (token.Type == JTokenType.Array)
                {
                    JArray array = (JArray)token;
                    for (int i = 0; i < array.Count && i < 4; i++) v[i] = array[i].Value<float>();
                }
                else if (token.Type == JTokenType.String && t == typeof(Color))
                {
                    string hex = token.Value<string>().TrimStart('#');
                    for (int i = 0; i < 4 && i * 2 + 1 < hex.Length; i++) v[i] = Convert.ToInt32(hex.Substring(i * 2, 2), 16) / 255f;
                }
                else if (token.Type == JTokenType.Object)
                {
                    JObject o = (JObject)token;
                    string[] names = t == typeof(Color) ? new[] { "r", "g", "b", "a" } : t == typeof(Rect) ? new[] { "x", "y", "width", "height" } : new[] { "x", "y", "z", "w" };
                    for (int i = 0; i < 4; i++)
                    {
                        JToken part = o[names[i]];
                        if (part != null) v[i] = part.Value<float>();
                    }
                }
                else if (token.Type == JTokenType.Null) return Activator.CreateInstance(t);
                if (t == typeof(Vector2)) return new Vector2(v[0], v[1]);
                if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
                if (t == typeof(Vector4)) return new Vector4(v[0], v[1], v[2], v[3]);
                if (t == typeof(Color)) return new Color(v[0], v[1], v[2], v[3]);
                if (t == typeof(Quaternion)) return token.Type == JTokenType.Array && ((JArray)token).Count == 3 ? Quaternion.Euler(v[0], v[1], v[2]) : new Quaternion(v[0], v[1], v[2], v[3]);
                if (t == typeof(Vector2Int)) return new Vector2Int((int)v[0], (int)v[1]);
                return new Rect(v[0], v[1], v[2], v[3]);
            }
        }
    }
}

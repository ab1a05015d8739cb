// Stands in for Unity's UnityEngine.JsonUtility, through Newtonsoft.Json with Unity's field rules
// (see UnitySerialization): ToJson writes the serialized fields of an object, FromJson creates one,
// FromJsonOverwrite fills an existing one.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static JsonSerializerSettings Settings { get { return UnitySerialization.Settings(null); } }

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object result = UnitySerialization.CreateInstance(type);
            JsonConvert.PopulateObject(json, result, Settings);
            return result;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // A null target is ignored here, where Unity throws ArgumentNullException.
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
        }
    }
}

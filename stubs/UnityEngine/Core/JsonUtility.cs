// Stand-in for the engine's JSON utility (UnityEngine.JsonUtility): the engine's serialization rules over JSON text.
using System;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// JSON of serialized fields (public and [SerializeField], of [Serializable] types). Engine object references
    /// read back as null. Unknown keys are ignored.
    /// </summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            return Serializer.ReadValue(JToken.Parse(json), type, null);
        }
    }
}

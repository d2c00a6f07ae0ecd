// Stand-in engine internals (UnityEngine): the engine's serialization rules — which fields are serialized, reading them from JSON, deep-copying them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Serialized fields, as the engine has them: instance fields that are public or [SerializeField], not [NonSerialized],
    /// not readonly, of a serializable type (primitives, string, enums, engine objects, engine value types,
    /// [Serializable] classes/structs, one-dimensional arrays and List&lt;T&gt; of those). Delegates, interfaces,
    /// dictionaries and object-typed fields are not serialized. Stand-in types (this assembly) are also read through
    /// their public settable properties, and cloned with all their fields of serializable type.
    /// </summary>
    static class Serializer
    {
        const BindingFlags DeclaredFields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Assembly StubAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> dataFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> cloneFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, Dictionary<string, MemberInfo>> members = new Dictionary<Type, Dictionary<string, MemberInfo>>();

        /// <summary>Context of an asset being read: its path (for warnings) and, for a prefab, the root for $ref.</summary>
        public sealed class Context
        {
            public string assetPath;
            public GameObject root;
        }

        static bool IsEngineBase(Type t) =>
            t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(GameObject) || t == typeof(ValueType);

        public static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElementType(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer || t.ContainsGenericParameters)
            {
                return false;
            }
            if (t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            return (t.IsValueType && t.Assembly == StubAssembly) || t == typeof(AnimationCurve) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsElementType(Type t) =>
            IsSerializableType(t) && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        static bool IsSerializedField(FieldInfo f) =>
            !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsLiteral &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);

        /// <summary>Serialized fields, most-derived class first.</summary>
        public static FieldInfo[] DataFields(Type type)
        {
            if (!dataFields.TryGetValue(type, out FieldInfo[] result))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(DeclaredFields))
                    {
                        if (IsSerializedField(f))
                        {
                            list.Add(f);
                        }
                    }
                }
                dataFields[type] = result = list.ToArray();
            }
            return result;
        }

        /// <summary>Fields Instantiate copies: the serialized ones, plus every serializable-typed field of stand-in classes.</summary>
        public static FieldInfo[] CloneFields(Type type)
        {
            if (!cloneFields.TryGetValue(type, out FieldInfo[] result))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(DeclaredFields))
                    {
                        bool stubField = t.Assembly == StubAssembly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 && IsSerializableType(f.FieldType);
                        if (stubField || IsSerializedField(f))
                        {
                            list.Add(f);
                        }
                    }
                }
                cloneFields[type] = result = list.ToArray();
            }
            return result;
        }

        /// <summary>Members that JSON keys name: serialized fields (most-derived wins), then public settable properties of stand-in classes.</summary>
        static Dictionary<string, MemberInfo> Members(Type type)
        {
            if (members.TryGetValue(type, out Dictionary<string, MemberInfo> result))
            {
                return result;
            }
            result = new Dictionary<string, MemberInfo>();
            foreach (FieldInfo f in DataFields(type))
            {
                if (!result.ContainsKey(f.Name))
                {
                    result[f.Name] = f;
                }
            }
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly != StubAssembly)
                {
                    continue;
                }
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
                {
                    if (p.SetMethod != null && p.SetMethod.IsPublic && p.GetIndexParameters().Length == 0 &&
                        IsSerializableType(p.PropertyType) && !result.ContainsKey(p.Name))
                    {
                        result[p.Name] = p;
                    }
                }
            }
            members[type] = result;
            return result;
        }

        public static object CreateInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        /// <summary>
        /// As the engine's serializer leaves no serialized field null: null strings become "", null arrays and lists
        /// empty, null [Serializable] class values new instances, also inside [Serializable] structs (nested up to a depth of 7).
        /// </summary>
        public static void FillDefaults(object target, int depth = 0)
        {
            foreach (FieldInfo f in DataFields(target.GetType()))
            {
                Type t = f.FieldType;
                // Nesting stops at depth 7 in this stub. Unity's serializer goes down 10 levels
                // before it stops with a depth-limit warning. The same cut-off is used further
                // down, where a null class value is created only while depth is under 7.
                if (t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.IsSerializable && depth < 7)
                {
                    object boxed = f.GetValue(target);
                    FillDefaults(boxed, depth + 1);
                    f.SetValue(target, boxed);
                }
                if (typeof(Object).IsAssignableFrom(t) || t.IsValueType)
                {
                    continue;
                }
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string))
                    {
                        value = "";
                    }
                    else if (t.IsArray)
                    {
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    }
                    else if (depth < 7)
                    {
                        value = CreateInstance(t);
                    }
                    else
                    {
                        continue;
                    }
                    f.SetValue(target, value);
                }
                if (!(value is string) && !(value is IList) && !(value is AnimationCurve) && depth < 7)
                {
                    FillDefaults(value, depth + 1);
                }
            }
        }

        // ---------------- reading ----------------

        /// <summary>Sets the members named by the JSON keys ("$"-keys skipped). Unknown keys are warned about for assets.</summary>
        public static void ReadInto(object target, JObject json, Context ctx)
        {
            Dictionary<string, MemberInfo> map = Members(target.GetType());
            foreach (JProperty prop in json.Properties())
            {
                if (prop.Name.StartsWith("$", StringComparison.Ordinal))
                {
                    continue;
                }
                // When reading an asset, this stub logs a warning for a key that names no member.
                // Unity drops data for fields a type no longer has without any warning. Outside an
                // asset read (ctx null), the key is skipped silently.
                if (!map.TryGetValue(prop.Name, out MemberInfo member))
                {
                    if (ctx != null)
                    {
                        Debug.LogWarning(ctx.assetPath + ": " + target.GetType().Name + " has no serialized field '" + prop.Name + "'");
                    }
                    continue;
                }
                if (member is FieldInfo f)
                {
                    f.SetValue(target, ReadValue(prop.Value, f.FieldType, ctx));
                }
                else
                {
                    var p = (PropertyInfo)member;
                    p.SetValue(target, ReadValue(prop.Value, p.PropertyType, ctx));
                }
            }
        }

        public static object ReadValue(JToken token, Type type, Context ctx)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return token.Type == JTokenType.String ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None);
            }
            if (type.IsEnum)
            {
                return token.Type == JTokenType.String
                    ? Enum.Parse(type, (string)token)
                    : Enum.ToObject(type, Convert.ToInt64(((JValue)token).Value, CultureInfo.InvariantCulture));
            }
            if (type.IsPrimitive)
            {
                return token.ToObject(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return ReadReference(token, type, ctx);
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                var items = (JArray)token;
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(ReadValue(items[i], element, ctx), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (JToken item in (JArray)token)
                {
                    list.Add(ReadValue(item, element, ctx));
                }
                return list;
            }
            if (type == typeof(LayerMask))
            {
                return (LayerMask)(token is JObject o ? (int)o["m_Mask"] : (int)token);
            }
            if (type == typeof(AnimationCurve))
            {
                var keys = (Keyframe[])ReadValue(token["m_Curve"], typeof(Keyframe[]), ctx);
                return new AnimationCurve(keys ?? new Keyframe[0]);
            }
            object value = CreateInstance(type);
            ReadInto(value, (JObject)token, ctx);
            if (!type.IsValueType)
            {
                FillDefaults(value);
            }
            return value;
        }

        /// <summary>null | {"$ref":"Child/Path","$index":n} inside the prefab | {"$asset":"Resources/Path"}.</summary>
        static Object ReadReference(JToken token, Type type, Context ctx)
        {
            var o = token as JObject;
            string where = ctx?.assetPath ?? "JSON";
            if (o != null && o["$ref"] != null)
            {
                string path = (string)o["$ref"];
                int index = (int?)o["$index"] ?? 0;
                Transform t = ctx?.root == null ? null : path == "" ? ctx.root.transform : ctx.root.transform.Find(path);
                if (t == null)
                {
                    Debug.LogWarning(where + ": no object at $ref '" + path + "'");
                    return null;
                }
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    return t.gameObject;
                }
                Component[] found = t.gameObject.GetComponents(type);
                if (index < found.Length)
                {
                    return found[index];
                }
                Debug.LogWarning(where + ": no " + type.Name + " #" + index + " on $ref '" + path + "'");
                return null;
            }
            if (o != null && o["$asset"] != null)
            {
                string path = (string)o["$asset"];
                Object asset = Resources.Load(path, type);
                if (asset == null)
                {
                    Debug.LogWarning(where + ": no " + type.Name + " asset at '" + path + "'");
                }
                return asset;
            }
            if (o == null || o["instanceID"] == null)
            {
                Debug.LogWarning(where + ": a reference must be null, {\"$ref\":...} or {\"$asset\":...}: " + token.ToString(Newtonsoft.Json.Formatting.None));
            }
            return null;
        }

        // ---------------- copying ----------------

        /// <summary>Copies the clone fields from one object to another of the same type.</summary>
        public static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in CloneFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
        }

        /// <summary>Deep copy of a serialized value; engine objects are re-pointed through <paramref name="map"/> or shared.</summary>
        public static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            copy.SetValue(CopyValue(array.GetValue(i), map), i);
                        }
                        return copy;
                    }
                case AnimationCurve curve:
                    return new AnimationCurve(curve.keys);
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map));
                }
                return list;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == StubAssembly)
                {
                    return value;
                }
                object box = value;
                CopyFields(value, box, map);
                return box;
            }
            if (!IsSerializableType(type))
            {
                return value;
            }
            object clone = CreateInstance(type);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}

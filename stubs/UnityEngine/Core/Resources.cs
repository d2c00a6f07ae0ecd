// Stand-in for the engine's asset loading (UnityEngine.Resources): JSON assets under <AppContext.BaseDirectory>/Resources, and blank art placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Loads &lt;AppContext.BaseDirectory&gt;/Resources/&lt;path&gt;.json, cached per path. "$type":"GameObject" is a prefab
    /// (a dormant template tree); any other "$type" names a ScriptableObject class. A path with no file, asked for as an
    /// engine object type that is not GameObject or a Component, yields a blank placeholder of that type whose name is the
    /// path (same path and type, same instance). Assets from files are named after the last path segment.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        internal static string RootDirectory => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = LoadFile(path);
            if (asset != null)
            {
                if (systemTypeInstance.IsInstanceOfType(asset))
                {
                    return asset;
                }
                if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    return prefab.GetComponent(systemTypeInstance);
                }
                return null;
            }
            // A path with no asset file still gives a blank placeholder for most concrete engine
            // object types (see Placeholder). Unity's Resources.Load returns null when nothing is
            // found at the path, so a null check on the result that would fail in Unity can pass
            // here.
            return Placeholder(path, systemTypeInstance);
        }

        /// <summary>Nothing to free here; returns a finished operation.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            // The operation is already finished when it is returned, and no asset is released. In
            // Unity, UnloadUnusedAssets frees unreferenced assets, and the returned operation
            // finishes later.
            op.Complete();
            return op;
        }

        internal static void ClearCache()
        {
            assets.Clear();
            placeholders.Clear();
        }

        static Object LoadFile(string path)
        {
            if (assets.TryGetValue(path, out Object cached))
            {
                return cached;
            }
            string file = Path.Combine(RootDirectory, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            var json = JObject.Parse(File.ReadAllText(file));
            string typeName = (string)json["$type"] ?? throw new FormatException(file + ": no \"$type\"");
            var ctx = new Serializer.Context { assetPath = path };
            if (typeName == "GameObject")
            {
                var pending = new List<(Component, JObject)>();
                GameObject root = BuildNode(json, LastSegment(path), pending);
                assets[path] = root;
                ctx.root = root;
                foreach ((Component c, JObject data) in pending)
                {
                    Serializer.ReadInto(c, data, ctx);
                    Serializer.FillDefaults(c);
                }
                return root;
            }
            Type type = FindType(typeName);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                throw new FormatException(file + ": \"$type\":\"" + typeName + "\" is not a ScriptableObject class");
            }
            ScriptableObject so = ScriptableObject.CreateInstance(type);
            so.name = LastSegment(path);
            assets[path] = so;
            Serializer.ReadInto(so, json, ctx);
            Serializer.FillDefaults(so);
            return so;
        }

        /// <summary>One prefab node: name, active, tag, layer, position, rotation (euler), scale, rectTransform, components, children.</summary>
        static GameObject BuildNode(JObject node, string defaultName, List<(Component, JObject)> pending)
        {
            var rect = node["rectTransform"] as JObject;
            GameObject go = GameObject.CreateTemplate((string)node["name"] ?? defaultName, rect != null);
            go.SetActiveSilently((bool?)node["active"] ?? true);
            go.tag = (string)node["tag"] ?? "Untagged";
            JToken layer = node["layer"];
            go.layer = layer == null ? 0 : layer.Type == JTokenType.String ? LayerMask.NameToLayer((string)layer) : (int)layer;
            Transform t = go.transform;
            if (node["position"] != null)
            {
                t.localPosition = (Vector3)Serializer.ReadValue(node["position"], typeof(Vector3), null);
            }
            if (node["rotation"] != null)
            {
                t.localRotation = Quaternion.Euler((Vector3)Serializer.ReadValue(node["rotation"], typeof(Vector3), null));
            }
            if (node["scale"] != null)
            {
                t.localScale = (Vector3)Serializer.ReadValue(node["scale"], typeof(Vector3), null);
            }
            if (rect != null)
            {
                Serializer.ReadInto(t, rect, null);
            }
            if (node["components"] is JArray components)
            {
                foreach (JObject data in components)
                {
                    string typeName = (string)data["$type"];
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type))
                    {
                        throw new FormatException("Prefab node '" + go.name + "': \"$type\":\"" + typeName + "\" is not a component class");
                    }
                    pending.Add((go.AttachNew(type), data));
                }
                foreach (Component c in go.components.ToArray())
                {
                    AddRequired(go, c.GetType());
                }
            }
            if (node["children"] is JArray children)
            {
                foreach (JObject child in children)
                {
                    BuildNode(child, "GameObject", pending).transform.SetParent(t, false);
                }
            }
            return go;
        }

        static void AddRequired(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && !typeof(Transform).IsAssignableFrom(t) && go.GetComponent(t) == null)
                    {
                        go.AttachNew(t);
                        AddRequired(go, t);
                    }
                }
            }
        }

        static Object Placeholder(string path, Type type)
        {
            if (type.IsAbstract || type == typeof(Object) || type == typeof(ScriptableObject) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            if (placeholders.TryGetValue((path, type), out Object cached))
            {
                return cached;
            }
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = path;
            placeholders[(path, type)] = placeholder;
            return placeholder;
        }

        static string LastSegment(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash >= 0 ? path.Substring(slash + 1) : path;
        }

        /// <summary>An engine object class by simple name; the game's classes win over stand-ins of the same name.</summary>
        internal static Type FindType(string name)
        {
            if (typesByName.TryGetValue(name, out Type found))
            {
                return found;
            }
            found = Scan(name);
            if (found == null)
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (AssemblyName reference in asm.GetReferencedAssemblies())
                    {
                        try
                        {
                            Assembly.Load(reference);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                found = Scan(name);
            }
            if (found != null)
            {
                typesByName[name] = found;
            }
            return found;
        }

        static Type Scan(string name)
        {
            Type stub = null;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, t => t != null);
                }
                foreach (Type t in types)
                {
                    if (t.Name == name && !t.IsGenericTypeDefinition && typeof(Object).IsAssignableFrom(t))
                    {
                        if (asm != typeof(Object).Assembly)
                        {
                            return t;
                        }
                        stub = t;
                    }
                }
            }
            return stub;
        }
    }
}

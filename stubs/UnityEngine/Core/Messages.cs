// Stand-in engine internals (UnityEngine): messages found by name (private too), most-derived declaration only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Finds and calls messages by name. Only the most-derived class that declares a method of that name is used,
    /// as in the engine. Scripts are searched below MonoBehaviour; other (stand-in) components below Component, so a
    /// stand-in may declare Update/LateUpdate/FixedUpdate to be driven by the loop. SendMessage reaches scripts only.
    /// </summary>
    static class Messages
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>The overloads (0 or 1 parameter) of the most-derived declaration of <paramref name="name"/>, or null.</summary>
        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found))
            {
                return found;
            }
            Type stop = typeof(MonoBehaviour).IsAssignableFrom(type) ? typeof(MonoBehaviour) : typeof(Component);
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                var list = new List<MethodInfo>();
                bool declared = false;
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name)
                    {
                        declared = true;
                        if (m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        {
                            list.Add(m);
                        }
                    }
                }
                if (declared)
                {
                    found = list.Count > 0 ? list.ToArray() : null;
                    break;
                }
            }
            cache[(type, name)] = found;
            return found;
        }

        /// <summary>A per-frame message (Update, LateUpdate, FixedUpdate): parameterless only.</summary>
        public static void SendFrameMessage(Component c, string name)
        {
            MethodInfo[] ms = Find(c.GetType(), name);
            if (ms == null)
            {
                return;
            }
            foreach (MethodInfo m in ms)
            {
                if (m.GetParameters().Length == 0)
                {
                    Call(c, m, null);
                    return;
                }
            }
        }

        /// <summary>Calls the named method if the component declares it; a returned IEnumerator runs as a coroutine.</summary>
        public static bool Send(Component c, string name, object arg)
        {
            if (IsMessageOnlyForScripts(name) && !(c is MonoBehaviour))
            {
                return false;
            }
            object result = Invoke(c, name, arg, out bool found);
            if (result is IEnumerator routine && c is MonoBehaviour mb)
            {
                mb.StartCoroutine(routine);
            }
            return found;
        }

        // Life-cycle messages reach every component (stand-ins may use them); anything else (SendMessage, Invoke) scripts only.
        static bool IsMessageOnlyForScripts(string name)
        {
            switch (name)
            {
                case "Awake":
                case "OnEnable":
                case "Start":
                case "OnDisable":
                case "OnDestroy":
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>Calls the named method with the argument converted to its parameter type; returns its result.</summary>
        public static object Invoke(Component c, string name, object arg, out bool found)
        {
            found = false;
            MethodInfo[] ms = Find(c.GetType(), name);
            if (ms == null)
            {
                return null;
            }
            MethodInfo zero = null, exact = null, convertible = null;
            object convertedArg = null;
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    zero = m;
                }
                else if (arg != null && ps[0].ParameterType.IsInstanceOfType(arg))
                {
                    exact = m;
                }
                else if (convertible == null && TryConvert(arg, ps[0].ParameterType, out object v))
                {
                    convertible = m;
                    convertedArg = v;
                }
            }
            MethodInfo chosen;
            object[] args = null;
            if (exact != null)
            {
                chosen = exact;
                args = new[] { arg };
            }
            else if (zero != null && (arg == null || convertible == null))
            {
                chosen = zero;
            }
            else if (convertible != null)
            {
                chosen = convertible;
                args = new[] { convertedArg };
            }
            else
            {
                Debug.LogError("Message " + name + " on " + c.GetType().Name + " does not take an argument of type " + arg.GetType().Name);
                return null;
            }
            found = true;
            return Call(c, chosen, args);
        }

        static bool TryConvert(object arg, Type type, out object converted)
        {
            converted = null;
            try
            {
                if (arg == null)
                {
                    converted = type.IsValueType ? Activator.CreateInstance(type) : null;
                }
                else if (type.IsInstanceOfType(arg))
                {
                    converted = arg;
                }
                else if (type.IsEnum)
                {
                    converted = arg is string s ? Enum.Parse(type, s) : Enum.ToObject(type, Convert.ToInt64(arg, CultureInfo.InvariantCulture));
                }
                else if (arg is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                {
                    converted = Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Invokes; an exception is logged (as the engine does) and the loop goes on.</summary>
        static object Call(Component c, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}

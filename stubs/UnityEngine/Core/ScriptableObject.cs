// Stand-in for the engine's data asset base class (UnityEngine.ScriptableObject).
using System;

namespace UnityEngine
{
    /// <summary>A data asset: loaded from Resources, created in code, or cloned with Instantiate.</summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(so);
            return so;
        }
    }
}

// Stand-in for the engine's serialization and inspector attributes (UnityEngine).
using System;

namespace UnityEngine
{
    /// <summary>Marks a private field as serialized, as the engine does.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}

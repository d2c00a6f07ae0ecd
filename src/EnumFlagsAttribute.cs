using UnityEngine;

/// <summary>
/// Marks an enum field as a set of flags, so the inspector lets several members be picked.
/// </summary>
public class EnumFlagsAttribute : PropertyAttribute
{
}

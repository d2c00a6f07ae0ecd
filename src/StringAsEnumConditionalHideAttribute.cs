using UnityEngine;
using System;

/// <summary>
/// Conditional hide attribute whose source value is a string naming a member of the given enum type.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public class StringAsEnumConditionalHideAttribute : ConditionalHideAttribute
{
	public System.Type enumType = null;

	#region Functions

	/// <summary>
	/// The type is stored as given, and nothing here checks that it is an enum. Unlike its sibling
	/// subclasses, this one keeps AllowMultiple true.
	/// </summary>
	public StringAsEnumConditionalHideAttribute(System.Type type, string conditionalSource, int conditionType, int[] desiredValues, bool hideInInspector) : base(conditionalSource, conditionType, desiredValues, hideInInspector)
	{
		this.enumType = type;
	}

	#endregion // Functions
}

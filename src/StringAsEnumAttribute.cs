using System;
using UnityEngine;

/// <summary>
/// Using this in conjunction with a UnityEditor.PropertyDrawer for string called StringAsEnumDrawer.
/// </summary>
public class StringAsEnumAttribute : PropertyAttribute
{
	private Type enumType = null;

	/// <summary>
	/// Stored as given and exposed read-only. Nothing here checks that the type is an enum.
	/// </summary>
	public StringAsEnumAttribute(Type type)
	{
		enumType = type;
	}

	public Type EnumType
	{
		get
		{
			return enumType;
		}
	}
}

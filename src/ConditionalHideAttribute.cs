using UnityEngine;
using System;

/// <summary>
/// AllowMultiple lets several conditions sit on one member. The subclasses that leave it unset
/// allow only one each.
/// </summary>
[AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = true )]
public class ConditionalHideAttribute : PropertyAttribute
{
	#region Variables

	private string conditionalSource = null;
	private int[] desiredValues = null;
	private bool hideInInspector = false;
	public eConditionalHideDataType dataType;

	#endregion // Variables

	#region Functions

	public ConditionalHideAttribute(string conditionalSource, int conditionType, int[] desiredValues, bool hideInInspector)
	{
		this.ConditionalSource = conditionalSource;
		this.DesiredValues = desiredValues;
		this.HideInInspector = hideInInspector;
		// The int is cast unchecked. Values outside eConditionalHideDataType fall to the default
		// branch in IsConditionMet.
		this.DataType = (eConditionalHideDataType)conditionType;
	}

	#region Properties

	/// <summary>
	/// Name of the source field or property to scan for value.
	/// </summary>
	public string ConditionalSource
	{
		get
		{
			return conditionalSource;
		}
		set
		{
			conditionalSource = value;
		}
	}

	/// <summary>
	/// Array of flags to check against.
	/// </summary>
	public int[] DesiredValues
	{
		get
		{
			return desiredValues;
		}
		set
		{
			desiredValues = value;
		}
	}

	/// <summary>
	/// Should we hide the object in the editor as well, or just hide it in game?
	/// </summary>
	public bool HideInInspector
	{
		get
		{
			return hideInInspector;
		}
		set
		{
			hideInInspector = value;
		}
	}

	/// <summary>
	/// Enum flags or integers?
	/// </summary>
	public eConditionalHideDataType DataType
	{
		get
		{
			return dataType;
		}
		set
		{
			dataType = value;
		}
	}

	#endregion // Properties

	/// <summary>
	/// Returns true on the first desired value that matches, and false when DesiredValues is empty.
	/// EnumFlag example: desired 5 and source 4 share bit 4, so the result is true.
	/// </summary>
	public bool IsConditionMet(int sourceValue)
	{
		for (int i = 0; i < DesiredValues.Length; ++i)
		{
			switch (DataType)
			{
				case eConditionalHideDataType.EnumFlag:
					if ((DesiredValues[i] & sourceValue) != 0)
					{
						return true;
					}
					break;
				case eConditionalHideDataType.Enum:
				case eConditionalHideDataType.Integer:
					if (sourceValue == DesiredValues[i])
					{
						return true;
					}
					break;
				// Unknown data types never match, and return on the first iteration.
				default:
					return false;
			}
		}

		return false;
	}

	#endregion // Functions
}

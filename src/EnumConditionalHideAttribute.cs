/*
 * Conditional-hide attribute that adds no behaviour of its own: its constructor forwards every
 * argument to ConditionalHideAttribute, which casts conditionType to eConditionalHideDataType.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
public class EnumConditionalHideAttribute : ConditionalHideAttribute
{

	#region Functions

	public EnumConditionalHideAttribute(string conditionalSource, int conditionType, int[] desiredValues, bool hideInInspector) : base(conditionalSource, conditionType, desiredValues, hideInInspector)
	{
	}

	#endregion // Functions
}

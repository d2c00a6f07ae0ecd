/*
 * Forwards all arguments to ConditionalHideAttribute unchanged. The desired values stay int, and
 * matching still runs through the base IsConditionMet.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
public class FloatConditionalHideAttribute : ConditionalHideAttribute
{

	#region Functions

	public FloatConditionalHideAttribute(string conditionalSource, int conditionType, int[] desiredValues, bool hideInInspector) : base(conditionalSource, conditionType, desiredValues, hideInInspector)
	{
	}

	#endregion // Functions
}

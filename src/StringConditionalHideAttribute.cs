/*
 * Passes every argument straight to ConditionalHideAttribute and adds nothing. As a separate type
 * it carries AllowMultiple false by default, where the base allows repeats.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
public class StringConditionalHideAttribute : ConditionalHideAttribute
{

	#region Functions

	public StringConditionalHideAttribute(string conditionalSource, int conditionType, int[] desiredValues, bool hideInInspector) : base(conditionalSource, conditionType, desiredValues, hideInInspector)
	{
	}

	#endregion // Functions
}

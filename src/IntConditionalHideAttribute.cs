/*
 * Forwards all arguments to the base. Under the Integer type, IsConditionMet holds when the source
 * equals any desired value, e.g. 3 in {1, 3}.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
public class IntConditionalHideAttribute : ConditionalHideAttribute
{

	#region Functions

	public IntConditionalHideAttribute(string conditionalSource, int conditionType, int[] desiredValues, bool hideInInspector) : base(conditionalSource, conditionType, desiredValues, hideInInspector)
	{
	}

	#endregion // Functions
}

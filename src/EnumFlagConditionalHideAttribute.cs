/*
 * Forwards all arguments to ConditionalHideAttribute. Its own AttributeUsage omits AllowMultiple,
 * so unlike the base it may appear only once per member.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
public class EnumFlagConditionalHideAttribute : ConditionalHideAttribute
{
# region Functions

	public EnumFlagConditionalHideAttribute(string conditionalSource, int conditionType, int[] desiredValues, bool hideInInspector) : base(conditionalSource, conditionType, desiredValues, hideInInspector)
	{
	}

	#endregion // Functions
}

/*
 * Marker property attribute with no data; only its type distinguishes it.
 */
using UnityEngine;

public class HorizontalDistanceAttribute : PropertyAttribute
{
	#region Variables

	#region Properties

	#endregion // Properties
		
	#endregion // Variables

	#region Functions

	public HorizontalDistanceAttribute ()
	{

	}
	
	#endregion // Functions
}

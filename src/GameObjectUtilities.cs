/*
 * Sets a layer on a GameObject and, depth first, on every descendant, skipping null objects.
 */
using UnityEngine;

public static class GameObjectUtilities 
{
	public static void SetLayerRecursively(this GameObject obj, int newLayer)
	{
		if (null == obj)
		{
			return;
		}
		
		obj.layer = newLayer;
		
		foreach (Transform child in obj.transform)
		{
			if (null == child)
			{
				continue;
			}
			
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}	
}

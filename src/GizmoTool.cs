/*
 * Draws an editor gizmo of the chosen shape and colour at the object's position plus an offset,
 * either always or only while the object is selected. When useCollider is on, the size or radius
 * and the offset come from an attached BoxCollider2D, or else from a CircleCollider2D.
 */
using UnityEngine;

using System;


public class GizmoTool : MonoBehaviour
{    
	[Serializable] public enum ColourValues	{ red, blue, green, yellow, magenta, cyan, grey, black, white }
	public enum GizmoType { cube, wireCube, sphere, wireSphere}; 
	public bool drawOnlyWhenSelected;
	public ColourValues colour;
	public GizmoType type = GizmoType.wireCube;
	public bool useCollider = true;
	
	public Vector3 offset = Vector3.zero;	
	public Vector3 size = Vector3.one;
	public float radius = 1.0f;
	
	private void DrawGizmos()
	{			
		Color color = Color.black;
		Vector3 drawSize = size;
		float drawRadius = radius;
		
		BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
		CircleCollider2D sphereCollider = GetComponent<CircleCollider2D>();
		
		// attempt to set the gizmos to match colliders, if they have one attached
		if (useCollider)
		{
			if (boxCollider != null)
			{
				// if we've found a box collider, let's set the size according
				drawSize = new Vector3(boxCollider.size.x, boxCollider.size.y, 1.0f);
				// Unlike size and radius, offset is the field itself, so the collider's offset
				// overwrites the inspector value.
				offset = boxCollider.offset;
			}
			// if we don't have a box collider, then maybe we have a sphere?
			else if (sphereCollider != null)
			{
				drawRadius = sphereCollider.radius;
				offset = sphereCollider.offset;
			}		
		}
		
		switch(colour)
		{	
			case ColourValues.red: color = Color.red; break;
			case ColourValues.blue: color = Color.blue; break;
			case ColourValues.green: color = Color.green; break;
			case ColourValues.cyan: color = Color.cyan; break;
			case ColourValues.magenta: color = Color.magenta; break;
			case ColourValues.yellow: color = Color.yellow; break;
			case ColourValues.black: color = Color.black; break;
			case ColourValues.white: color = Color.white; break;
			case ColourValues.grey: color = Color.grey; break;				
			// Reached only by a value outside the nine named colours, such as one cast from an
			// integer.
			default: color = Color.clear; Debug.LogWarning("How did you get a clear gizmo?"); break;
		}
		
		Gizmos.color = color;
		
		switch(type)
		{
			case GizmoType.cube:  Gizmos.DrawCube(transform.position + offset, drawSize); break;
			case GizmoType.sphere:  Gizmos.DrawSphere(transform.position + offset, drawRadius); break;
			case GizmoType.wireCube: Gizmos.DrawWireCube(transform.position + offset, drawSize); break;
			// wireSphere and any other value fall here.
			default: Gizmos.DrawWireSphere(transform.position + offset, drawRadius); break;
		}		
	}
	
	void OnDrawGizmos()
	{
		// Exactly one of OnDrawGizmos and OnDrawGizmosSelected draws, chosen by
		// drawOnlyWhenSelected.
		if (!drawOnlyWhenSelected)
		{
			DrawGizmos();
		}	
	}
	
	void OnDrawGizmosSelected()
	{
		if(drawOnlyWhenSelected)
		{
			DrawGizmos();
		}	
	}	
}

using UnityEngine;

/// <summary>
/// Simple forward motion controller. Moves the object each frame by its starting velocity
/// scaled by the velocity change, as long as the resulting horizontal velocity is positive.
/// </summary>
public class FollowTarget : MonoBehaviour
{
	private Vector2 startingVelocity = Vector2.zero;

	[SerializeField]
	private Vector2 velocityChange = Vector2.one;

	#region Properties

	public Vector2 StartingVelocity
	{
		set
		{
			startingVelocity = value;
		}
	}

	#endregion // Properties
	private void LateUpdate()
	{
		// Example: starting velocity (4, 2) with change (0.5, 1) moves (2, 2) units per second.
		// Nothing moves unless the resulting x is positive.
		Vector2 current = new Vector2(startingVelocity.x * velocityChange.x, startingVelocity.y * velocityChange.y);
		if (current.x > 0.0f)
		{
			transform.position += MathUtilities.ToVector3(current * Time.deltaTime);
		}
	}
}

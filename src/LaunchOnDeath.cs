/*
 * When the pawn's die event fires, knocks it away with a random impulse inside a configured angle
 * and force range, and lowers its gravity scale so it arcs off slowly.
 */
using UnityEngine;

public class LaunchOnDeath : MonoBehaviour 
{
	[SerializeField]
	private CharacterPawn pawn;

	[SerializeField]
	private float minLaunchForce = 1.0f;

	[SerializeField]
	private float maxLaunchForce = 1.5f;

	[SerializeField]
	private float launchGravityScale= 0.3f;

	[SerializeField]
	[Range(-360.0f, 360.0f)]
	private float minLaunchAngleDeg;

	[SerializeField]
	[Range(-360.0f, 360.0f)]
	private float maxLaunchAngleDeg;


	// Use this for initialization
	private void OnEnable()
	{
		// Pairing this with the removal in OnDisable keeps repeated enable cycles from adding
		// duplicate Launch handlers.
		pawn.OnPawnDie += Launch;
	}

	private void OnDisable()
	{
		pawn.OnPawnDie -= Launch;
	}

	// Visualizing our launch area can be helpful for debugging where the spikeballs will be launched
	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(transform.position, transform.position + new Vector3(Mathf.Cos(minLaunchAngleDeg * Mathf.Deg2Rad), Mathf.Sin(minLaunchAngleDeg * Mathf.Deg2Rad)));
		Gizmos.DrawLine(transform.position, transform.position + new Vector3(Mathf.Cos(maxLaunchAngleDeg * Mathf.Deg2Rad), Mathf.Sin(maxLaunchAngleDeg * Mathf.Deg2Rad)));
	}

	private void Launch()
	{
		// Angles are degrees counterclockwise from +x; e.g. a 45 to 135 range gives directions
		// from up-right to up-left.
		float rads = Random.Range(minLaunchAngleDeg, maxLaunchAngleDeg) * Mathf.Deg2Rad;

		Vector2 direction = new Vector2(Mathf.Cos(rads), Mathf.Sin(rads));

		Vector2 force = direction * Random.Range(this.minLaunchForce, this.maxLaunchForce);

		pawn.RigidBody.AddForce(force, ForceMode2D.Impulse);

		pawn.GravityScale = this.launchGravityScale;
	}
}

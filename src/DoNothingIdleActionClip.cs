/*
 * Leaves the target untouched, and ends when the inherited completion callback returns true.
 */
using UnityEngine;

[CreateAssetMenu]
public class DoNothingIdleActionClip : IdleActionClip {

	public override void UpdateAction(Transform target) {
		
	}

}

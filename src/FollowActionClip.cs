/*
 * Pins the target at IdleTarget plus offset at a fixed scale each frame, and finishes when the
 * inherited callback says so.
 */
using UnityEngine;

[CreateAssetMenu]
public class FollowActionClip : IdleActionClip {

	[SerializeField] Vector3 offset = Vector3.zero;
	[SerializeField] float scale = 1f;

	public override void UpdateAction(Transform target) {

		target.position = this.IdleTarget.transform.position + offset;
		target.localScale = Vector3.one * scale;

	}

}

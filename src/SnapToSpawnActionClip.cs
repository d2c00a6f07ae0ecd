/*
 * Places the target on LaunchTarget in one update, with no offset. It stays complete until Reset
 * clears the flag.
 */
using UnityEngine;

[CreateAssetMenu]
public class SnapToSpawnActionClip : LaunchActionClip {

	bool snapped = false;

	public override void UpdateAction(Transform target) {

		this.snapped = true;
		target.GetComponent<Transform>().position = this.LaunchTarget.position;

	}

	public override bool IsComplete(Transform target) {
		return this.snapped;
	}

	public override void Reset() {
		this.snapped = false;
	}

}

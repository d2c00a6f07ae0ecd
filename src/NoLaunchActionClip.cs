/*
 * A launch step that does nothing and reports complete immediately, taking one step.
 */
using UnityEngine;

[CreateAssetMenu]
public class NoLaunchActionClip : LaunchActionClip {

	public override void UpdateAction(Transform target) {

	}

	public override bool IsComplete(Transform target) {
		return true;
	}

}

/*
 * An entry step that leaves the target alone and finishes on its first check.
 */
using UnityEngine;

[CreateAssetMenu]
public class NoEntryActionClip : EntryActionClip {

	public override void UpdateAction(Transform target) {

	}

	public override bool IsComplete(Transform target) {
		return true;
	}

}

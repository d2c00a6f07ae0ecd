/*
 * Teleports the target to EntryTarget plus offset in one update. It then reports done until Reset
 * clears the flag.
 */
using UnityEngine;

[CreateAssetMenu]
public class SnapToActionClip : EntryActionClip {

	bool snapped = false;

	[SerializeField] Vector3 offset = Vector3.zero;

	public override void UpdateAction(Transform target) {

		this.snapped = true;
		target.GetComponent<Transform>().position = this.EntryTarget.position + this.offset;

	}

	public override bool IsComplete(Transform target) {
		return this.snapped;
	}

	public override void Reset() {
		this.snapped = false;
	}

}

/*
 * Runs child entry clips one after another. Each frame it passes its EntryTarget to the current
 * child, and it moves on when that child reports done.
 */
using UnityEngine;

[CreateAssetMenu]
public class CompositeEntryAction : EntryActionClip {

	[SerializeField] EntryActionClip[] entryActions;

	int currentActionIndex = 0;

	/// <summary>
	/// Each child is replaced by a copy, so the state a child keeps during a run lives on this
	/// instance's copies, not on the shared assets.
	/// </summary>
	public override void OnInstantiate() {
		for(int i = 0; i < entryActions.Length; ++i) {
			entryActions[i] = Object.Instantiate<EntryActionClip>(entryActions[i]);
		}
	}

	public override void UpdateAction(Transform target) {
		if(this.currentActionIndex < this.entryActions.Length) {
				
			EntryActionClip entryAction = entryActions[this.currentActionIndex];

			entryAction.EntryTarget = this.EntryTarget;

			entryAction.UpdateAction(target);
			
			if(entryAction.IsComplete(target)) {
				this.currentActionIndex += 1;
			}
		}
	}

	/// <summary>
	/// An empty child array counts as complete at once.
	/// </summary>
	public override bool IsComplete(Transform target) {
		return this.currentActionIndex == this.entryActions.Length;
	}

	public override void Reset() {
		this.currentActionIndex = 0;
		for(int i = 0; i < entryActions.Length; ++i) {
			entryActions[i].Reset();
		}
	}

}

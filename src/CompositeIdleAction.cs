/*
 * Runs child idle clips in order. Each frame it forwards its IdleTarget and completion callback to
 * the current child, and it advances when that child reports done.
 */
using UnityEngine;

[CreateAssetMenu]
public class CompositeIdleAction : IdleActionClip {

	[SerializeField] IdleActionClip[] idleActions;

	int currentActionIndex = 0;

	/// <summary>
	/// Each child asset is copied, so the state a child keeps at runtime belongs to this instance.
	/// </summary>
	public override void OnInstantiate() {
		for(int i = 0; i < idleActions.Length; ++i) {
			idleActions[i] = Object.Instantiate<IdleActionClip>(idleActions[i]);
		}
	}

	public override void UpdateAction(Transform target) {
		if(this.currentActionIndex < this.idleActions.Length) {
				
			IdleActionClip idleAction = idleActions[this.currentActionIndex];

			// The callback is forwarded every frame, so children that use the default completion
			// check ask the same callback as this composite.
			idleAction.IdleTarget = this.IdleTarget;
			idleAction.IsActionComplete = this.IsActionComplete;

			idleAction.UpdateAction(target);
			
			if(idleAction.IsComplete(target)) {
				this.currentActionIndex += 1;
			}
		}
	}

	public override bool IsComplete(Transform target) {
		return this.currentActionIndex == this.idleActions.Length;
	}

	/// <summary>
	/// Resets the index and each child, so a second run plays every child again.
	/// </summary>
	public override void Reset() {
		this.currentActionIndex = 0;
		for(int i = 0; i < idleActions.Length; ++i) {
			idleActions[i].Reset();
		}
	}

}

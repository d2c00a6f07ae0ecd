/*
 * Runs child launch clips in sequence. Each frame it hands its LaunchTarget to the current child,
 * and it advances once that child is done.
 */
using UnityEngine;

[CreateAssetMenu]
public class CompositeLaunchAction : LaunchActionClip {

	[SerializeField] LaunchActionClip[] launchActions;

	int currentActionIndex = 0;

	/// <summary>
	/// Each child is swapped for a copy, so timers and flags that change during a run change the
	/// copies rather than the shared assets.
	/// </summary>
	public override void OnInstantiate() {
		for(int i = 0; i < launchActions.Length; ++i) {
			launchActions[i] = Object.Instantiate<LaunchActionClip>(launchActions[i]);
		}
	}

	public override void UpdateAction(Transform target) {
		if(this.currentActionIndex < this.launchActions.Length) {
				
			LaunchActionClip launchAction = launchActions[this.currentActionIndex];

			launchAction.LaunchTarget = this.LaunchTarget;

			launchAction.UpdateAction(target);
			
			if(launchAction.IsComplete(target)) {
				this.currentActionIndex += 1;
			}
		}
	}

	public override bool IsComplete(Transform target) {
		return this.currentActionIndex == this.launchActions.Length;
	}

	public override void Reset() {
		this.currentActionIndex = 0;
	}

}

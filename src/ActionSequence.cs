/*
 * Plays a list of ActionClips in order against one target transform, advancing to the next clip
 * when the current one reports done, and flags itself complete after the last one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActionSequence {

	List<ActionClip> actionQueue = new List<ActionClip>();

	int currentAction = 0;

	public bool Complete {
		get {
			return complete;
		}
	}
	bool complete = false;

	public Transform TargetOfAction {
		set {
			this.targetOfAction = value;
		}
	}

	Transform targetOfAction;

	public ActionSequence(params ActionClip[] actions) {
		actionQueue.AddRange(actions);
	}

	public void Update() {

		if(complete) {
			return;
		}

		// Any Rigidbody2D velocity is zeroed every frame, so physics does not drift the target
		// away from the clip-driven position.
		Rigidbody2D rigidbody = this.targetOfAction.GetComponent<Rigidbody2D>();

		if(rigidbody != null) {
			rigidbody.velocity = new Vector2(0.0f,0.0f);
		}

		actionQueue[currentAction].UpdateAction(targetOfAction);

		if(actionQueue[currentAction].IsComplete(targetOfAction)) {
			currentAction += 1;
			if(currentAction == actionQueue.Count) {
				complete = true;
			}
		}

	}

}

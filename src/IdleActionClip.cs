/*
 * Base for clips that keep a target around IdleTarget for as long as an external completion
 * callback allows.
 */
using UnityEngine;

public abstract class IdleActionClip : ActionClip {

    public Transform IdleTarget {
        get {
            return this.idleTarget;
        }
        set {
            this.idleTarget = value;
        }
    }
    Transform idleTarget;

	public ActionCompletionDelegate IsActionComplete {
        get {
            return isActionComplete;
        }
        set {
            isActionComplete = value;
        }
    }
    ActionCompletionDelegate isActionComplete;

	public abstract override void UpdateAction(UnityEngine.Transform target);

	/// <summary>
	/// Subclasses that keep this default end only when the assigned callback returns true.
	/// </summary>
	public override bool IsComplete(UnityEngine.Transform target) {
		return IsActionComplete.Invoke();
	}


}

/*
 * Base for scripted steps that move a target transform frame by frame and report when they are
 * done.
 */
using UnityEngine;

public abstract class ActionClip : ScriptableObject {

	public virtual void OnInstantiate() {
		
	}
	public abstract void UpdateAction(Transform target);
	public abstract bool IsComplete(Transform target);
	public virtual void Reset() {}
	
}

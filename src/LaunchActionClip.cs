/*
 * Base for clips that send a target toward LaunchTarget, a transform the caller assigns before
 * updates begin.
 */
using UnityEngine;

public abstract class LaunchActionClip : ActionClip {

    public Transform LaunchTarget {
        get {
            return launchTarget;
        }
        set {
            this.launchTarget = value;
        }
    }
    Transform launchTarget;

    public abstract override void UpdateAction(Transform target);
    public abstract override bool IsComplete(Transform target);

}

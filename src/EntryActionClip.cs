/*
 * Base for clips that bring a target in toward EntryTarget, a transform the caller assigns before
 * updating.
 */
using UnityEngine;

public abstract class EntryActionClip : ActionClip {

    public Transform EntryTarget {
        get {
            return entryTarget;
        }
        set {
            this.entryTarget = value;
        }
    }
    Transform entryTarget;

    public abstract override void UpdateAction(Transform target);
    public abstract override bool IsComplete(Transform target);

}

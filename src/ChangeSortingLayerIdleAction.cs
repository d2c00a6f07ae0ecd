/*
 * Sets the sorting layer of the first SpriteRenderer on the target or its children, and finishes
 * on the same step it is applied.
 */
using UnityEngine;

[CreateAssetMenu]
public class ChangeSortingLayerIdleAction : IdleActionClip {

    [SerializeField] string layer;

    public override void UpdateAction(Transform target) {
        
        target.GetComponentInChildren<SpriteRenderer>().sortingLayerName = layer;

    }

    public override bool IsComplete(Transform target) {
        return true;
    }

}

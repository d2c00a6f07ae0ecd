/*
 * Holds Inspector-assigned references to the boss node, the node it follows and a threshold
 * transform, and exposes them as read-only properties.
 */
using UnityEngine;

public class BossData : MonoBehaviour {

    public FollowNode FollowTarget {
        get {
            return this.followTarget;
        }
    }
    public RevisedBossNode Boss {
        get {
            return this.bossNode;
        }
    }
    public Transform BeginThreshold {
        get {
            return this.beginThreshold;
        }
    }

    [SerializeField] FollowNode followTarget;
    [SerializeField] RevisedBossNode bossNode;
    [SerializeField] Transform beginThreshold;

}

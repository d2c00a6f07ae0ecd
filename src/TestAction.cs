/*
 * Placeholder action clip asset: UpdateAction does nothing and IsComplete always reports true.
 */
using UnityEngine;

[CreateAssetMenu]
public class TestAction : ActionClip
{
    public float l;
    public float g;
    public Transform target;
    public override void UpdateAction(Transform target)
    {

    }

    public override bool IsComplete(Transform target)
    {
        return true;
    }
}

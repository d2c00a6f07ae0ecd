/*
 * Holds an inspector-assigned array of AttackClip entries and exposes it read-only.
 */
using UnityEngine;

public class AttackSequencer : MonoBehaviour
{
    [SerializeField] private AttackClip[] attackClips = default;

    public AttackClip[] AttackClips => attackClips;

}

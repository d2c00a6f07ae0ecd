/*
 * Detaches this object from its parent when the pawn dies, listening only while enabled.
 */
using UnityEngine;

public class UnparentOnDeath : MonoBehaviour
{
    [SerializeField] private CharacterPawn pawn;

    void OnEnable()
    {
        pawn.OnPawnDie += Unparent;
    }

    void OnDisable()
    {
        pawn.OnPawnDie -= Unparent;
    }

    void Unparent()
    {
        transform.parent = null;
    }
}

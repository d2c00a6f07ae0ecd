/*
 * Puts the pawn's renderer on the death sorting layer when the pawn dies, and restores the layer
 * captured in Awake when the pawn resets. Awake runs before the handlers are subscribed.
 */
using UnityEngine;

public class SortingLayerController : MonoBehaviour
{
    private string originalLayer;
    private const string deathLayer = "Death Layer";

    [SerializeField] private CharacterPawn pawn;
    [SerializeField] private Renderer pawnRenderer;

    void Awake()
    {
        originalLayer = pawnRenderer.sortingLayerName;
    }

    void OnEnable()
    {
        pawn.OnPawnDie += OnPawnDie;
        pawn.OnPawnReset += OnPawnReset;
    }

    void OnDisable()
    {
        pawn.OnPawnDie -= OnPawnDie;
        pawn.OnPawnReset -= OnPawnReset;
    }

    void OnPawnDie() { pawnRenderer.sortingLayerName = deathLayer; }
    void OnPawnReset() { pawnRenderer.sortingLayerName = originalLayer; }
}

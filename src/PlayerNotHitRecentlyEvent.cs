/*
 * Invokes onEventCompleted once, the first time something enters the trigger whose root has a
 * CharacterPawn driven by a PlayerController and not Invincible; later entries are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerNotHitRecentlyEvent : MonoBehaviour {

    [SerializeField]
    private UnityEvent onEventCompleted;

    private bool hasBeenActivated;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (hasBeenActivated)
        {
            return;
        }

        // The root is searched, so a collider on any child of the pawn counts.
        CharacterPawn playerController = collider.transform.root.GetComponent<CharacterPawn>();

        if (playerController != null)
        {
            if (playerController.PawnController is PlayerController && !playerController.Invincible)
            {
                onEventCompleted.Invoke();

                hasBeenActivated = true;
            }
        }
    }
}

/*
 * Trigger zone that invokes a single callback when a player-controlled character enters it.
 */
using UnityEngine;

public class LevelEndZone : MonoBehaviour
{
    #region Properties
    private LevelEndZoneDelegate onPlayerReachesEndZone = null;
    public LevelEndZoneDelegate OnPlayerReachesEndZone
    {
        get { return onPlayerReachesEndZone; }
        set { onPlayerReachesEndZone = value; }
    }
    #endregion

    void OnTriggerEnter2D(Collider2D collider)
    {
        var characterPawn = collider.GetComponent<CharacterPawn>();
        // A pawn with no controller, or whose controller object lacks a PlayerController
        // component, is ignored.
        if (characterPawn != null && characterPawn.PawnController!= null)
        {
            // if player entered this trigger zone
            PlayerController player = characterPawn.PawnController.gameObject.GetComponent<PlayerController>();
            if (player != null && onPlayerReachesEndZone != null)
            {
                // Raised on every entry, so a player who leaves and re-enters fires it again.
                onPlayerReachesEndZone();
            }
        }       
    }
}

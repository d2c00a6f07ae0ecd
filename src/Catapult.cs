using UnityEngine;
using System.Collections;

/// <summary>
/// Catapult pawn implementation.
/// </summary>
public class Catapult : Pawn
{
    /// <summary>The total power of the catapult, compared to the player's top speed.</summary>
    [SerializeField]
    private float forwardVelocityMultiplier = 1.0f;
    /// <summary>The layers to ignore on collision.</summary>
    [SerializeField]
    private SingleUnityLayer[] ignoreLayers;
    /// <summary>The animation of this pawn.</summary>
    [SerializeField]
    private GameAnimation animationController;
    /// <summary>Sound when the player walks on the gum</summary>
    [SerializeField]
    private SoundPlayer catapultSound;
    /// <summary>Flag which tells if the player should be snapped back to the origin</summary>
    [SerializeField]
    private bool snapPlayerToOrigin = true;
    /// <summary>Height of the jump.</summary>
    [SerializeField]
    private float jumpHeight = 1.0f;
    /// <summary>Mask for ignore check.</summary>
    private int ignoreMask;

    #region Unity Callbacks
    /// <summary>
    /// Caches the ignore mask.
    /// </summary>
    private void Awake()
    {
        foreach (SingleUnityLayer layer in ignoreLayers)
            ignoreMask |= layer.Mask;
    }

    /// <summary>
    /// Checks if a player is hitting the gum.
    /// If so, make him jump like hell.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Ignore layers which are not in mask
        int mask = 1 << collider.gameObject.layer;
        // While the attack animation plays, further entries are ignored, so a player cannot be
        // launched again until PlayIdle resets it after 1 second.
        if ((ignoreMask & mask) != 0 || animationController.CurrentAnim == eAnimations.Attack)
            return;

        // Check if we hit a player
        CharacterPawn pawn = collider.GetComponent<CharacterPawn>();
        if (pawn == null)
            return;

        // Snap player back to our origin
        if (snapPlayerToOrigin)
        {
            pawn.transform.position = transform.position;
        }

        if (pawn.PawnController is PlayerController)
        {
            PlayerController controller = pawn.PawnController as PlayerController;
            // The jump state and the glove and double-jump resets apply only to player-controlled
            // pawns; any CharacterPawn is still launched.
            controller.ForceJumpState();
            controller.ResetJetGloves();
            controller.ResetDoubleJump();
        }

        // Set velocity to maximum speed
        pawn.Velocity = new Vector2(pawn.Movement.MaxHorizontalVelocity * forwardVelocityMultiplier, 0.0f);

        // Apply jump
        pawn.Jump(jumpHeight);

        // Play slime particles and sound
        animationController.PlayAnimation(eAnimations.Attack, 1.0f);
        catapultSound.Play(eSoundTypes.Catapult);
        if(GameManager.SelectedLevel != eGameDatabaseLevels.level_prehistory01)
        {
            catapultSound.Play(eSoundTypes.TutorialGoodPlayVO);
        }

        StartCoroutine(PlayIdle());
    }
    #endregion

    #region Pawn Interface
    /// <summary>
    /// Resets this catapult.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        animationController.PlayAnimation(eAnimations.Idle, 1.0f);
    }
    #endregion

    #region Helper
    /// <summary>Force the player back into idle after a Catapult use</summary>
    private IEnumerator PlayIdle()
    {
        yield return new WaitForSeconds(1);
        animationController.PlayAnimation(eAnimations.Idle, 1f);
    }
    #endregion
}

/*
 * Fumes powerup pickup. Once collected, it attaches a factory SpiderFumes object above the
 * player's pawn and reports the pickup to analytics. It then passes its time scale, lifetime and
 * icon to LizardAndSpiderFumes before calling Initialize. On enable it becomes collectable or
 * greyed out by the shared unlock, character and AlwaysActive rule.
 */
using UnityEngine;
using System.Collections.Generic;

public class LizardAndSpiderFumesPickup : PowerupPickup
{
    [SerializeField]
    private float timeScaleSpeed = 0.5f;

    [SerializeField]
    private float fumesLifetime = 2.0f;

    [SerializeField]
    private float spawnPositionOffset = 0.5f;

    #region Properties

    public override eGameDatabasePowerups PowerupType
    {
        get { return eGameDatabasePowerups.powerup_fumes; }
    }

    #endregion

    #region MonoBehaviours

    void OnEnable()
    {
        PowerupGameDatabaseEntry powerup = GameDatabase.Instance.GetPowerup(eGameDatabasePowerups.powerup_fumes);
        bool powerupUnlocked = GameManager.GetMainPlayer().Powerups.ContainsKey(powerup.ID);
        if ((powerupUnlocked && powerup.IsSupportedCharacter(GameManager.SelectedCharacter)) || AlwaysActive)
        {
            Activate();
        }
        else
        {
            Deactivate();
        }
    }

    #endregion

    protected override bool OnControllerOverlap(PlayerController controller)
    {
        // False when fumes are already active for this player; nothing spawns and the pickup stays
        // in place.
        bool result = base.OnControllerOverlap(controller);

        if (result)
        {
            OnPawnDisableRespawn();

            CharacterPawn pawn = controller.Pawn;
            var objectFromFactory = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.SpiderFumes, true);
            objectFromFactory.transform.parent = pawn.transform;
            // Raised above the pawn origin by spawnPositionOffset; with 0.5 the object sits half a
            // unit up in the pawn's local space.
            objectFromFactory.transform.localPosition = Vector3.up * spawnPositionOffset;

            var dict = new Dictionary<string, string>();
            dict.Add("viaixvevexwarp.powerUpCollected", GameDatabase.Instance.GetPowerup(eGameDatabasePowerups.powerup_fumes).DisplayName);
            dict.Add("viaixvevexwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
            dict.Add("viaixvevexwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
            ADBMobile.TrackState("Power Up Collected", dict);

            var fumes = objectFromFactory.GetComponent<LizardAndSpiderFumes>();
            fumes.TimeScale = timeScaleSpeed;
            fumes.Lifetime = fumesLifetime;
            fumes.PowerupIconImage = powerupIcon;
            // Initialize comes last, after every setting has been copied.
            fumes.Initialize(controller);
        }

        return result;
    }
}

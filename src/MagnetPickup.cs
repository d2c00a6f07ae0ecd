/*
 * Magnet powerup pickup. Once collected, it parents a factory Magnet object to the player's pawn,
 * reports the pickup to analytics, and passes the magnet the powerup icon before Initialize.
 * Availability on enable follows the shared unlock, character and AlwaysActive rule.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagnetPickup : PowerupPickup
{
    /// <summary>
    /// Local vertical offset of the spawned magnet from the pawn origin; for example, 0.5 puts it
    /// half a unit up.
    /// </summary>
    [SerializeField]
    private float pawnPositionOffset = 0.5f;

    #region Properties

    public override eGameDatabasePowerups PowerupType
    {
        get { return eGameDatabasePowerups.powerup_magnet; }
    }

    #endregion

    #region MonoBehaviours

    void OnEnable()
    {
        PowerupGameDatabaseEntry powerup = GameDatabase.Instance.GetPowerup(eGameDatabasePowerups.powerup_magnet);
        bool powerupUnlocked = GameManager.GetMainPlayer().Powerups.ContainsKey(powerup.ID);
        // With alwaysActive left at its default of true, the pickup activates even when the magnet
        // is locked.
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
        // A magnet already active on the controller makes this false, so a second magnet is never
        // spawned.
        bool result = base.OnControllerOverlap(controller);

        if (result)
        {
            OnPawnDisableRespawn();

            CharacterPawn pawn = controller.Pawn;
            GameObject objectFromFactory = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.Magnet, true);
            objectFromFactory.transform.parent = pawn.transform;
            objectFromFactory.transform.localPosition = Vector3.up * pawnPositionOffset;

            var dict = new Dictionary<string, string>();
            dict.Add("viaixvevexwarp.powerUpCollected", GameDatabase.Instance.GetPowerup(eGameDatabasePowerups.powerup_magnet).DisplayName);
            dict.Add("viaixvevexwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
            dict.Add("viaixvevexwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
            ADBMobile.TrackState("Power Up Collected", dict);

            var magnet = objectFromFactory.GetComponent<Magnet>();
            magnet.PowerupIconImage = powerupIcon;
            magnet.Initialize(controller);
        }

        return result;
    }
}

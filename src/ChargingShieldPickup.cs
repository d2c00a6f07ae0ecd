/*
 * Shield powerup pickup. When enabled, it shows itself as collectable or greyed out, depending on
 * the main player's unlocks and the selected character. When collected, it attaches a factory
 * ChargingShield to the pawn, reports the pickup to analytics, and gives the shield its lifetime
 * and icon before initializing it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChargingShieldPickup : PowerupPickup
{
    /// <summary>
    /// Passed to the spawned shield as its Lifetime.
    /// </summary>
    [SerializeField]
    private float chargingShieldLifetime = 8.0f;

    #region Properties

    public override eGameDatabasePowerups PowerupType
    {
        get { return eGameDatabasePowerups.powerup_shield; }
    }

    #endregion

    #region MonoBehaviours

    void OnEnable()
    {
        PowerupGameDatabaseEntry powerup = GameDatabase.Instance.GetPowerup(eGameDatabasePowerups.powerup_shield);
        bool powerupUnlocked = GameManager.GetMainPlayer().Powerups.ContainsKey(powerup.ID);
        // AlwaysActive defaults to true in Pickup and overrides the unlock and character checks,
        // so a pickup left at the default is always collectable.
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
        bool result = base.OnControllerOverlap(controller);

        // False when the player already has an active shield; nothing is spawned and Pickup leaves
        // this object in the scene.
        if (result)
        {
            OnPawnDisableRespawn();

            var characterPawn = controller.Pawn;
            var chargingShieldObject = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.ChargingShield, true);
            // Parenting to the pawn at its local origin makes the shield follow the character.
            chargingShieldObject.transform.parent = characterPawn.transform;
            chargingShieldObject.transform.localPosition = Vector3.zero;

            var dict = new Dictionary<string, string>();
            dict.Add("viaixvevexwarp.powerUpCollected", GameDatabase.Instance.GetPowerup(eGameDatabasePowerups.powerup_shield).DisplayName);
            dict.Add("viaixvevexwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
            dict.Add("viaixvevexwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
            ADBMobile.TrackState("Power Up Collected", dict);

            var chargingShield = chargingShieldObject.GetComponent<ChargingShield>();
            chargingShield.Lifetime = chargingShieldLifetime;
            chargingShield.PowerupIconImage = powerupIcon;
            chargingShield.Initialize(controller);
        }

        return result;
    }
}

/*
 * Tranquilizer powerup pickup. Once collected, it attaches a factory DartGlove to the player's
 * pawn and copies its inspector settings onto it before calling Initialize. These settings are
 * dart type, count, spawn distance and height, throw delay, burst data and icon. Availability on
 * enable follows the same unlock, character and AlwaysActive rule as the other powerup pickups.
 */
using UnityEngine;
using System.Collections.Generic;

public class DartGlovePickup : PowerupPickup
{
    [SerializeField]
    [StringAsEnumAttribute(typeof(eFactoryObjects))]
    private string dartType;

    [SerializeField]
    private BurstConfig burstData = null;

    [SerializeField]
    private float dartSpawnDistance = 1.0f;

    [SerializeField]
    private int dartCount = 1;

    [SerializeField]
    private float throwDelay = 0.5f;

    [SerializeField]
    private float dartSpawnHeight = 0.3f;

    #region Properties

    eFactoryObjects DartType
    {
        // Parses on every read. Enum.Parse throws for a name that is not in eFactoryObjects, and
        // nothing here catches it, unlike the particle lookup in Pickup.
        get { return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), dartType); }
    }

    public override eGameDatabasePowerups PowerupType
    {
        get { return eGameDatabasePowerups.powerup_tranquilizer; }
    }

    #endregion

    #region MonoBehaviours

    void OnEnable()
    {
        PowerupGameDatabaseEntry powerup = GameDatabase.Instance.GetPowerup(eGameDatabasePowerups.powerup_tranquilizer);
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
        // The base returns false when a tranquilizer is already active, so no glove is spawned and
        // the pickup stays in place.
        bool result = base.OnControllerOverlap(controller);

        if (result)
        {
            OnPawnDisableRespawn();

            var characterPawn = controller.Pawn;
            var dartObject = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.DartGloves, true);
            dartObject.transform.parent = characterPawn.transform;
            dartObject.transform.localPosition = Vector3.zero;

            var dict = new Dictionary<string, string>();
            dict.Add("viaixvevexwarp.powerUpCollected", GameDatabase.Instance.GetPowerup(eGameDatabasePowerups.powerup_tranquilizer).DisplayName);
            dict.Add("viaixvevexwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
            dict.Add("viaixvevexwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
            ADBMobile.TrackState("Power Up Collected", dict);

            // Every property is set before Initialize, so the glove starts with this pickup's
            // configuration.
            var dartGlove = dartObject.GetComponent<DartGlove>();
            dartGlove.DartType = DartType;
            dartGlove.SpawnDistance = dartSpawnDistance;
            dartGlove.SpawnHeight = dartSpawnHeight;
            dartGlove.DartCount = dartCount;
            dartGlove.ThrowDelay = throwDelay;
            dartGlove.PowerupIconImage = powerupIcon;
            dartGlove.BurstData = burstData;
            dartGlove.Initialize(controller);
        }

        return result;
    }
}

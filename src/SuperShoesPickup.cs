/*
 * Super shoes powerup pickup. Once collected, it parents a factory SuperShoes object to the
 * player's pawn at an inspector offset and reports the pickup to analytics. It then gives the
 * shoes their lifetime and icon before Initialize. On enable it becomes collectable or greyed out
 * by the shared unlock, character and AlwaysActive rule.
 */
using UnityEngine;
using System.Collections.Generic;

public class SuperShoesPickup : PowerupPickup
{
    [SerializeField]
    Vector3 offset;

    [SerializeField]
    float superShoesLifetime = 2.0f;

    #region Properties

    public override eGameDatabasePowerups PowerupType
    {
        get
        {
            return eGameDatabasePowerups.powerup_supershoes;
        }
    }

    #endregion

    #region MonoBehaviours

    void OnEnable()
    {
        PowerupGameDatabaseEntry powerup = GameDatabase.Instance.GetPowerup(eGameDatabasePowerups.powerup_supershoes);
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
        // False when super shoes are already active for this controller; all spawning is skipped
        // and the pickup stays in place.
        bool result = base.OnControllerOverlap(controller);

        if (result)
        {
            OnPawnDisableRespawn();

            var characterPawn = controller.Pawn;
            var superShoesObject = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.SuperShoes, true);
            superShoesObject.transform.parent = characterPawn.transform;
            superShoesObject.transform.localPosition = offset;

            // The analytics state records the display names of the powerup, the selected level and
            // the selected world.
            var dict = new Dictionary<string, string>();
            dict.Add("viaixvevexwarp.powerUpCollected", GameDatabase.Instance.GetPowerup(eGameDatabasePowerups.powerup_supershoes).DisplayName);
            dict.Add("viaixvevexwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
            dict.Add("viaixvevexwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
            ADBMobile.TrackState("Power Up Collected", dict);

            var superShoes = superShoesObject.GetComponent<SuperShoes>();
            superShoes.Lifetime = superShoesLifetime;
            superShoes.PowerupIconImage = powerupIcon;
            superShoes.Initialize(controller);
        }

        return result;
    }
}

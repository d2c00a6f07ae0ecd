/*
 * When any 2D collider enters this trigger, the upgrade_jetgloves ID is recorded as true in the
 * main player's profile Upgrades; an existing key is left untouched.
 */
using UnityEngine;

public class JetGlovesActivator : MonoBehaviour {

    #region Unity Callbacks

    void OnTriggerEnter2D(Collider2D collision)
    {
        UpgradeGameDatabaseEntry upgradeEntry = GameDatabase.Instance.GetUpgrade(eGameDatabaseUpgrades.upgrade_jetgloves);

        if (!GameManager.GetMainPlayer().GetPlayerProfile().GetData().Upgrades.ContainsKey(upgradeEntry.ID))
        {
            GameManager.GetMainPlayer().GetPlayerProfile().GetData().Upgrades.Add(upgradeEntry.ID, true);
        }
    }

    #endregion
}

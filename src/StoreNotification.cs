/*
 * Shows its object only when the main player's coins cover the cheapest upgrade not yet owned,
 * checked once in Start. For example, with unowned prices 300 and 500 and 400 coins, the cheapest
 * is 300 and the object shows.
 */
using UnityEngine;

// Enables a gameObject if a store item is purchasable
public class StoreNotification : MonoBehaviour
{
    int cheapestUpgrade;

    private void Start()
    {
        // If every upgrade is owned the minimum stays int.MaxValue, so the object hides unless
        // coins reach that value.
        cheapestUpgrade = int.MaxValue;

        for (int i = 0; i < GameDatabase.Instance.Upgrades.Length; ++i)
        {
            UpgradeGameDatabaseEntry upgrade = GameDatabase.Instance.Upgrades[i];
            bool alreadyUnlocked = GameManager.GetMainPlayer().GetPlayerProfile().GetData().Upgrades.ContainsKey(upgrade.ID);
            if(!alreadyUnlocked && cheapestUpgrade > upgrade.GetPrice())
            {
            	cheapestUpgrade = upgrade.GetPrice();
            }
        }
        
        int totalCoins = GameManager.GetMainPlayer().GetPlayerProfile().GetData().CoinsCollected;
        if(totalCoins >= cheapestUpgrade)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}

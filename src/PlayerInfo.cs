/*
 * Wraps a player's profile and tracks the player's chosen power-ups, charging or refunding coins
 * in the profile data. Profile load, save and clear pass through, logging an error when no profile
 * was given. Power-ups are keyed by the database entry's ID. Each charge or refund is skipped when
 * the reward controller marks the power-up as rewarded, so rewarded power-ups never move coins.
 */
using System.Collections.Generic;

public class PlayerInfo
{
    PlayerProfile profile;
    /// <summary>
    /// Keyed by power-up ID; every value added here is true.
    /// </summary>
    private Dictionary<string, bool> powerups = new Dictionary<string, bool>();

    public Dictionary<string, bool> Powerups { get { return powerups; } }

    public PlayerInfo(PlayerProfile profile)
    {
        this.profile = profile;
    }

    public void LoadProfile()
    {
        if (profile == null)
        {
            UnityEngine.Debug.LogError("LoadProfile: m_Profile is null");
            return;
        }
        profile.LoadProfile();
    }

    public void SaveProfile()
    {
        if (profile == null)
        {
            UnityEngine.Debug.LogError("SaveProfile: m_Profile is null");
            return;
        }
        profile.SaveProfile();
    }

    public void ClearProfile()
    {
        if(profile == null)
        {
            UnityEngine.Debug.LogError("ClearProfile: m_Profile is null");
            return;
        }
        profile.ClearProfile();
    }

    public PlayerProfile GetPlayerProfile()
    {
        return profile;
    }

    #region Power up Handling
    public void AddPowerup(eGameDatabasePowerups powerupType)
    {
        PowerupGameDatabaseEntry popwerupDbEntry = GameDatabase.Instance.GetPowerup(powerupType);

        // Adding a power-up already held does nothing, so it is charged at most once: price 100
        // with 250 coins leaves 150.
        if (!powerups.ContainsKey(popwerupDbEntry.ID))
        {
            powerups.Add(popwerupDbEntry.ID, true);
            if (!UpsightRewardController.Instance.IsPowerupRewarded(powerupType))
            {
                profile.GetData().CoinsCollected -= popwerupDbEntry.GetPrice();
            }
        }
    }

    /// <summary>
    /// Refunds the price, except for a rewarded power-up, which was free.
    /// </summary>
    public void RemovePowerup(eGameDatabasePowerups powerupType)
    {
        PowerupGameDatabaseEntry popwerupDbEntry = GameDatabase.Instance.GetPowerup(powerupType);

        if (powerups.ContainsKey(popwerupDbEntry.ID))
        {
            powerups.Remove(popwerupDbEntry.ID);
            if (!UpsightRewardController.Instance.IsPowerupRewarded(powerupType))
            {
                profile.GetData().CoinsCollected += popwerupDbEntry.GetPrice();
            }
        }
    }

    public bool HasPowerup(eGameDatabasePowerups powerupType)
    {
        PowerupGameDatabaseEntry popwerupDbEntry = GameDatabase.Instance.GetPowerup(powerupType);
        return powerups.ContainsKey(popwerupDbEntry.ID);
    }

    public void RefundPowerups()
    {
        // Keys are copied first because removing entries while enumerating the dictionary would
        // throw.
        List<string> keys = new List<string>();
        foreach (string key in Powerups.Keys)
        {
            if (Powerups[key] == true)
            {
                keys.Add(key);
            }
        }
        for(int i = 0; i < keys.Count; i++)
        {
            for(int j = 0; j < GameDatabase.Instance.Powerups.Count; j++)
            {
                // Matches each held ID to its database entry; the index j is cast to the power-up
                // enum, which requires the database list to follow the enum's order.
                if(keys[i] == GameDatabase.Instance.Powerups[j].ID)
                {
                    // Rewarded power-ups stay held and return no coins.
                    if (!UpsightRewardController.Instance.IsPowerupRewarded((eGameDatabasePowerups)j))
                    {
                        powerups.Remove(GameDatabase.Instance.Powerups[j].ID);
                        profile.GetData().CoinsCollected += GameDatabase.Instance.Powerups[j].GetPrice();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes held power-ups that match a database entry, with no coin change, rewarded or not.
    /// </summary>
    public void ClearAllPowerups()
    {
        List<string> keys = new List<string>();
        foreach (string key in Powerups.Keys)
        {
            if (Powerups[key] == true)
            {
                keys.Add(key);
            }
        }
        for (int i = 0; i < keys.Count; i++)
        {
            for (int j = 0; j < GameDatabase.Instance.Powerups.Count; j++)
            {
                if (keys[i] == GameDatabase.Instance.Powerups[j].ID)
                {
                    powerups.Remove(GameDatabase.Instance.Powerups[j].ID);
                }
            }
        }
    }
    #endregion
}

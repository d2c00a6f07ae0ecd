/*
 * Base for database entries: holds a display name, an ID and a list of unlock conditions, and
 * decides from these and a PlayerProfile whether the entry is locked. IsLocked checks the
 * profile's saved unlock lists first, then evaluates the first handled unlock condition, writing
 * newly met unlocks back to the profile through SaveUnlock or SaveViewUnlock. The save key comes
 * from GetSaveID and flag keys from CreateUnlockFlagString, which GameDatabase also uses when
 * writing level flags.
 */
using UnityEngine;
using Malee;

[System.Serializable]
public class UnlockConditions : ReorderableArray<UnlockConditionGameDatabaseEntry>
{
}

[System.Serializable]
public abstract class GameDatabaseEntry
{
    [Header("General Fields")]
    [SerializeField] private string displayName = string.Empty;
    [SerializeField] private string id = string.Empty;
    [SerializeField, Reorderable] private UnlockConditions unlockConditions;

    public string DisplayName
    {
        get
        {
            return displayName;
        }
    }

    /// <summary>
    /// The display name doubles as the lookup key in the LocalizationSheet table.
    /// </summary>
    public string LocalizedName
    {
        get
        {
            return Localization.GetTranslation(displayName, "LocalizationSheet");
        }
    }

    public string ID
    {
        get
        {
            return id;
        }
    }

    public UnlockConditions UnlockConditions
    {
        get
        {
            return unlockConditions;
        }
    }

    /// <summary>
    /// An ID in DatabaseEntryUnlocks means unlocked; an ID only in UnviewedDatabaseEntryUnlocks
    /// still reports locked, and this method never moves an ID from that list to the first one.
    /// </summary>
    public bool IsLocked(PlayerProfile playerProfile)
    {
        if (playerProfile.GetData().DatabaseEntryUnlocks.Contains(GetSaveID()))
        {
            return false;
        }
        else if (playerProfile.GetData().UnviewedDatabaseEntryUnlocks.Contains(GetSaveID()))
        {
            return true;
        }

        bool isLocked = true;
        bool unlockConditionsMet = false;

        // Every handled case sets unlockConditionsMet, so the first condition of a handled type
        // decides the result and later conditions are not read. With no conditions, the entry
        // stays locked.
        for (int j = 0; j < this.UnlockConditions.Count; j++)
        {
            switch (this.UnlockConditions[j].UnlockType)
            {
                // Unlocked outright; the ID is saved to DatabaseEntryUnlocks, so later calls
                // return false from the first check.
                case eUnlockType.UnlockByDefault:
                    isLocked = false;
                    unlockConditionsMet = true;

                    if (!isLocked)
                    {
                        SaveUnlock(playerProfile);
                    }
                    break;
                case eUnlockType.UnlockByPurchase:
                    // Locked while coins are below the price: with price 500, 499 coins gives
                    // locked and 500 gives unlocked. Nothing is saved, so the answer follows the
                    // coin count on each call.
                    isLocked = (playerProfile.GetData().CoinsCollected < this.UnlockConditions[j].Price);
                    unlockConditionsMet = true;
                    break;
                case eUnlockType.UnlockByFlag:
                    // isLocked stays true here; meeting the flag only records the ID as an
                    // unviewed unlock.
                    unlockConditionsMet = true;

                    if (IsUnlockFlagConditionMet(this.UnlockConditions[j], playerProfile))
                    {
                        SaveViewUnlock(playerProfile);
                    }
                    break;
                case eUnlockType.UnlockByEmblem:
                    unlockConditionsMet = true;
                
                    // Emblems are counted for character_kiddanger only, whichever character is
                    // selected.
                    if (IsEmblemCountMet(this.UnlockConditions[j], eGameDatabaseCharacters.character_kiddanger, playerProfile))
                    {
                        SaveViewUnlock(playerProfile);
                    }
                    break;
                case eUnlockType.UnlockByWorldEmblem:
                    unlockConditionsMet = true;
                
                    if (IsWorldEmblemCountMet(this.UnlockConditions[j], this.UnlockConditions[j].WorldCondition, eGameDatabaseCharacters.character_kiddanger, playerProfile))
                    {
                        SaveViewUnlock(playerProfile);
                    }
                    break;
                case eUnlockType.WorldSpecificUnlockByEmblem:
                    unlockConditionsMet = true;
                
                    // Counts over GameManager's selected world, matching the world suffix that
                    // GetSaveID adds for this type.
                    if (IsWorldEmblemCountMet(this.UnlockConditions[j], GameManager.SelectedWorld, eGameDatabaseCharacters.character_kiddanger, playerProfile))
                    {
                        SaveViewUnlock(playerProfile);
                    }
                    break;
            }

            if (unlockConditionsMet)
            {
                break;
            }
        }

        return isLocked;
    }

    /// <summary>
    /// Adds the save ID at most once but saves the profile on every call.
    /// </summary>
    private void SaveUnlock(PlayerProfile playerProfile)
    {
        if (!playerProfile.GetData().DatabaseEntryUnlocks.Contains(GetSaveID()))
        {
            playerProfile.GetData().DatabaseEntryUnlocks.Add(GetSaveID());
        }
        playerProfile.SaveProfile();
    }

    /// <summary>
    /// Same pattern as SaveUnlock, for the unviewed list.
    /// </summary>
    private void SaveViewUnlock(PlayerProfile playerProfile)
    {
        if (!playerProfile.GetData().UnviewedDatabaseEntryUnlocks.Contains(GetSaveID()))
        {
            playerProfile.GetData().UnviewedDatabaseEntryUnlocks.Add(GetSaveID());
        }
        playerProfile.SaveProfile();
    }

    /// <summary>
    /// Only the first condition is read: if it is WorldSpecificUnlockByEmblem the key gains the
    /// selected world, so ID "door" with world value W yields "door_W" and the unlock is tracked
    /// per world; any other first type, or no conditions, yields the plain ID.
    /// </summary>
    public string GetSaveID()
    {
        for (int j = 0; j < this.UnlockConditions.Count; j++)
        {
            switch (this.UnlockConditions[j].UnlockType)
            {
                case eUnlockType.WorldSpecificUnlockByEmblem:
                    return ID + "_" + GameManager.SelectedWorld.ToString();
                default:
                    return ID;
            }
        }

        return ID;
    }

    public int GetPrice()
    {
        // The first UnlockByPurchase price wins; 0 when there is none.
        for (int i = 0; i < this.UnlockConditions.Count; i++)
        {
            if (this.UnlockConditions[i].UnlockType == eUnlockType.UnlockByPurchase)
            {
                return this.UnlockConditions[i].Price;
            }
        }

        return 0;
    }

    protected virtual bool IsUnlockFlagConditionMet(UnlockConditionGameDatabaseEntry unlockCondition, PlayerProfile playerProfile)
    {
        // Builds the referenced entry's flag key, e.g. ID "lvl" with flag F gives "lvl_F", and
        // looks it up in the profile's flag list for that kind of entry.
        switch (unlockCondition.DatabaseEntry)
        {
            case eGameDatabaseEntries.Characters:
                return playerProfile.GetData().CharacterFlags.Contains(GameDatabase.Instance.GetCharacter(unlockCondition.CharacterCondition).CreateUnlockFlagString(unlockCondition.UnlockFlag));
            case eGameDatabaseEntries.Levels:
                return playerProfile.GetData().LevelFlags.Contains(GameDatabase.Instance.GetLevel(unlockCondition.LevelCondition).CreateUnlockFlagString(unlockCondition.UnlockFlag));
            case eGameDatabaseEntries.Worlds:
                return playerProfile.GetData().WorldFlags.Contains(GameDatabase.Instance.GetWorld(unlockCondition.WorldCondition).CreateUnlockFlagString(unlockCondition.UnlockFlag));
            default:
                return false;
        }
    }

    protected virtual bool IsEmblemCountMet(UnlockConditionGameDatabaseEntry unlockCondition, eGameDatabaseCharacters character, PlayerProfile playerProfile)
    {    
        playerProfile.GetData().LevelEmblems.AddIfNotPresent(character, new EmblemFlags());

        // The level key is the name of the LevelEmblemCondition enum value.
        string levelID = unlockCondition.LevelEmblemCondition.ToString();
        EmblemFlags emblemFlags = playerProfile.GetData().LevelEmblems[character];
    
        return (emblemFlags.CountEmblemsSet(levelID) >= unlockCondition.EmblemAmount);
    }

    protected virtual bool IsWorldEmblemCountMet(UnlockConditionGameDatabaseEntry unlockCondition, eGameDatabaseWorlds world, eGameDatabaseCharacters character, PlayerProfile playerProfile)
    {
        int emblemCount = 0;
        WorldGameDatabaseEntry worldEntry = GameDatabase.Instance.GetWorld(world);

        // As in IsEmblemCountMet, a character with no emblem record counts 0 instead of failing the
        // lookup.
        playerProfile.GetData().LevelEmblems.AddIfNotPresent(character, new EmblemFlags());
    
        // Sums set emblems over every level of the world that has a record, skipping levels
        // without one: with EmblemAmount 5, levels holding 2 and 3 emblems meet it.
        foreach (LevelGameDatabaseEntry levelEntry in worldEntry.Levels)
        {
            if (playerProfile.GetData().LevelEmblems[character].ContainsKey(levelEntry.ID))
            {
                emblemCount += playerProfile.GetData().LevelEmblems[character].CountEmblemsSet(levelEntry.ID);
            }
        }
    
        return (emblemCount >= unlockCondition.EmblemAmount);
    }

    public string CreateUnlockFlagString(eUnlockFlag unlockFlag)
    {
        // Key format shared by flag writers and readers: ID, an underscore, then the flag's enum
        // name.
        return ID + "_" + unlockFlag.ToString();
    }
}

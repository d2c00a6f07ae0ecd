/*
 * Holds the game's content in one ScriptableObject asset loaded from Resources: worlds with their
 * levels, characters, powerups, upgrades, achievements and common pool sizes, each kept as an
 * inspector-reorderable list. Reading Instance indexes the lists into dictionaries whose enum keys
 * equal list positions, with levels numbered across all worlds. The lookups by enum feed the
 * profile helpers, which record level flags and emblems in a PlayerProfile and charge coins for
 * upgrades.
 */
using System.Collections.Generic;
using UnityEngine;
using Malee;

[System.Serializable]
public class WorldEntries : ReorderableArray<WorldGameDatabaseEntry>
{
}

[System.Serializable]
public class CharacterEntries : ReorderableArray<CharacterGameDatabaseEntry>
{
}

[System.Serializable]
public class PowerupEntries : ReorderableArray<PowerupGameDatabaseEntry>
{
}

[System.Serializable]
public class UpgradeEntries : ReorderableArray<UpgradeGameDatabaseEntry>
{
}

[System.Serializable]
public class AchievementEntries : ReorderableArray<Achievement>
{
}

/// <summary>
/// BIG NOTE:
/// If you are changing the objects/structure of the game database, you need
/// to make sure to create an entirely new game database asset.
/// Any additions typically require having a new databse asset and there
/// are no check/guards in place to perform updates to database assets as
/// of version 2.6.
/// </summary>
[System.Serializable]
public class PoolEntries : ReorderableArray<PoolGameDatabaseEntry>
{
}

/// <summary>
/// The dictionaries are plain private fields, so Unity does not serialize them; they start empty on
/// each load until Instance fills them.
/// </summary>
public class GameDatabase : ScriptableObject
{
    private Dictionary<eGameDatabaseWorlds, WorldGameDatabaseEntry> worldDictionary = new Dictionary<eGameDatabaseWorlds, WorldGameDatabaseEntry>();
    private Dictionary<eGameDatabaseLevels, LevelGameDatabaseEntry> levelDictionary = new Dictionary<eGameDatabaseLevels, LevelGameDatabaseEntry>();
    private Dictionary<eGameDatabaseCharacters, CharacterGameDatabaseEntry> characterDictionary = new Dictionary<eGameDatabaseCharacters, CharacterGameDatabaseEntry>();
    private Dictionary<eGameDatabasePowerups, PowerupGameDatabaseEntry> powerupDictionary = new Dictionary<eGameDatabasePowerups, PowerupGameDatabaseEntry>();
    private Dictionary<eGameDatabaseUpgrades, UpgradeGameDatabaseEntry> upgradeDictionary = new Dictionary<eGameDatabaseUpgrades, UpgradeGameDatabaseEntry>();

    /// <summary>
    /// Each list's order is its enum mapping: the entry at position i answers enum value i, so
    /// reordering entries in the inspector changes which entry a given enum value returns.
    /// </summary>
    [SerializeField, Reorderable] private WorldEntries worlds;
    [SerializeField, Reorderable] private CharacterEntries characters;
    [SerializeField, Reorderable] private PowerupEntries powerups;
    [SerializeField, Reorderable] private UpgradeEntries upgrades;
    [SerializeField, Reorderable] private AchievementEntries achievements;
    [SerializeField, Reorderable] private PoolEntries commonPoolObjects;

    /// <summary>
    /// Stays null until Instance is first read.
    /// </summary>
    private static GameDatabase m_Instance = null;

    public WorldEntries Worlds
    {
        get
        {
            return worlds;
        }
    }

    public CharacterEntries Characters
    {
        get
        {
            return characters;
        }
    }

    public PowerupEntries Powerups
    {
        get
        {
            return powerups;
        }
    }

    public UpgradeEntries Upgrades
    {
        get
        {
            return upgrades;
        }
    }

    public AchievementEntries Achievements
    {
        get
        {
            return achievements;
        }
    }

    public PoolEntries CommonPoolObjects
    {
        get
        {
            return commonPoolObjects;
        }
    }

    public static GameDatabase Instance
    {
        get
        {
            if (m_Instance == null)
            {
                // The as-cast gives null if the asset at this Resources path is not a
                // GameDatabase.
                m_Instance = Resources.Load("Databases/GameDatabase") as GameDatabase;
            }

            // Runs on every access, but each block fills only a dictionary that is still empty, so
            // after the first call this costs four Count checks.
            m_Instance.InitializeDictionaries();

            return m_Instance;
        }
    }

    public void EnableAchievements()
    {
        // Calls OnEnable by hand on each achievement, in list order.
        foreach (Achievement achievement in achievements)
        {
            achievement.OnEnable();
        }
    }

    private void InitializeDictionaries()
    {
        // Levels get one running index across all worlds, in world then level order: with 3 levels
        // in world 0 and 2 in world 1, the level keys are 0 to 2 and then 3 to 4, while the world
        // keys are 0 and 1. The level dictionary is filled only inside this block, so the world
        // count guards it too.
        if (worldDictionary.Count == 0)
        {
            int levelIndex = 0;
            for (int i = 0; i < worlds.Count; i++)
            {
                for (int j = 0; j < worlds[i].Levels.Count; j++)
                {
                    levelDictionary.Add((eGameDatabaseLevels)levelIndex, worlds[i].Levels[j]);
                    levelIndex++;
                }

                worldDictionary.Add((eGameDatabaseWorlds)i, worlds[i]);
            }
        }

        if (characterDictionary.Count == 0)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                characterDictionary.Add((eGameDatabaseCharacters)i, characters[i]);
            }
        }

        if (powerupDictionary.Count == 0)
        {
            for (int i = 0; i < powerups.Count; i++)
            {
                powerupDictionary.Add((eGameDatabasePowerups)i, powerups[i]);
            }
        }

        if (upgradeDictionary.Count == 0)
        {
            for (int i = 0; i < upgrades.Count; i++)
            {
                upgradeDictionary.Add((eGameDatabaseUpgrades)i, upgrades[i]);
            }
        }
    }

    /// <summary>
    /// These getters use the dictionary indexer, so an enum value past the end of its list has no
    /// key and throws KeyNotFoundException.
    /// </summary>
    public WorldGameDatabaseEntry GetWorld(eGameDatabaseWorlds worldType)
    {
        return worldDictionary[worldType];
    }

    public LevelGameDatabaseEntry GetLevel(eGameDatabaseLevels levelType)
    {
        return levelDictionary[levelType];
    }

    public CharacterGameDatabaseEntry GetCharacter(eGameDatabaseCharacters characterType)
    {
        return characterDictionary[characterType];
    }

    public PowerupGameDatabaseEntry GetPowerup(eGameDatabasePowerups powerupType)
    {
        return powerupDictionary[powerupType];
    }

    public UpgradeGameDatabaseEntry GetUpgrade(eGameDatabaseUpgrades upgradeType)
    {
        return upgradeDictionary[upgradeType];
    }

    public void SetLevelFlag(PlayerProfile playerProfile, eGameDatabaseLevels levelType, eUnlockFlag unlockFlag)
    {
        LevelGameDatabaseEntry levelEntry = GetLevel(levelType);
        // Builds the same ID_flag key that IsUnlockFlagConditionMet looks for in LevelFlags, and
        // adds it at most once.
        string keyString = levelEntry.CreateUnlockFlagString(unlockFlag);

        if (!playerProfile.GetData().LevelFlags.Contains(keyString))
        {
            playerProfile.GetData().LevelFlags.Add(keyString);
        }
    }

    public void SetLevelEmblemCount(PlayerProfile playerProfile, eGameDatabaseCharacters character, string levelID, bool[] emblems)
    {
        // Creates the character's EmblemFlags record if absent so the indexer below finds it, then
        // prepares the level key before the bool array is written into it.
        playerProfile.GetData().LevelEmblems.AddIfNotPresent(character, new EmblemFlags());
        playerProfile.GetData().LevelEmblems[character].InitializeKey(levelID);
        playerProfile.GetData().LevelEmblems[character].FromBoolArray(levelID, emblems);
    }

    public void BuyUpgrade(PlayerProfile playerProfile, eGameDatabaseUpgrades upgradeType)
    {
        UpgradeGameDatabaseEntry upgradeEntry = GetUpgrade(upgradeType);

        // Coins are charged and the upgrade recorded only when its ID is not owned yet, so a
        // repeat call for an owned upgrade changes nothing and sends no event. The price is the
        // first UnlockByPurchase price among the upgrade's conditions, or 0 if there is none.
        if (!playerProfile.GetData().Upgrades.ContainsKey(upgradeEntry.ID))
        {
            playerProfile.GetData().CoinsCollected -= upgradeEntry.GetPrice();
            playerProfile.GetData().Upgrades.Add(upgradeEntry.ID, true);

            // The tracking context names the upgrade ID and the display names of GameManager's
            // selected level and world.
            Dictionary<string, string> contextData = new Dictionary<string, string>();
            contextData.Add("viahenrydangerwarp.featureName", upgradeEntry.ID);
            contextData.Add("viahenrydangerwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
            contextData.Add("viahenrydangerwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
            ADBMobile.TrackState("Feature Unlocked", contextData);

            // Listeners are told only after the profile data has changed.
            if (SaveData.OnUpgradeBought != null)
            {
                SaveData.OnUpgradeBought(upgradeEntry.ID);
            }
        }
    }
}

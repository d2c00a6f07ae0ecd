/*
 * Defines a player's serializable save state. SaveData holds coins, flags, per-character emblem
 * flags, level completion, achievement, upgrade and statistic records, settings and one-time
 * screen flags, and it announces coin changes through static events. EmblemFlags keeps three
 * parallel string-to-bool maps, which InitializeKey extends together. Coins stay within 0 to 9999
 * through both the property setter and RewardCoins, which fire different events. The constructor
 * seeds StatisticData entries for the statistic types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Game Flags that can be set in the save file. 
/// </summary>
[Serializable]
public class EmblemFlags
{
    /// <summary>
    /// The three maps are read together by key; CountEmblemsSet and ToBoolArray throw
    /// KeyNotFoundException when any of them lacks the key.
    /// </summary>
    public Dictionary<String, bool> enemyEmblems = new Dictionary<string, bool>();
    public Dictionary<String, bool> coinEmblems = new Dictionary<string, bool>();
    public Dictionary<String, bool> timeEmblems = new Dictionary<string, bool>();

    /// <summary>
    /// Each set flag adds one: enemy true, coin false and time true give 2.
    /// </summary>
    public int CountEmblemsSet(string id)
    {
        int result = 0;

        result += enemyEmblems[id] ? 1 : 0;
        result += coinEmblems[id] ? 1 : 0;
        result += timeEmblems[id] ? 1 : 0;

        return result;
    }

    /// <summary>
    /// Only the coin map is checked, so a key present only in the enemy or time map reports false.
    /// </summary>
    public bool ContainsKey(string key) {
        return coinEmblems.ContainsKey(key);
    }

    public bool[] ToBoolArray(string key)
    {
        return new bool[] { enemyEmblems[key], coinEmblems[key], timeEmblems[key] };
    }

    /// <summary>
    /// Reads states in the ToBoolArray order of enemy, coin, time. Fewer than three items throws,
    /// extra items are ignored, and the indexer adds any missing key.
    /// </summary>
    public void FromBoolArray(string key, bool[] states)
    {
        enemyEmblems[key] = states[0];
        coinEmblems[key] = states[1];
        timeEmblems[key] = states[2];
    }

    public void InitializeKey(string key)
    {
        enemyEmblems.AddIfNotPresent(key);
        coinEmblems.AddIfNotPresent(key);
        timeEmblems.AddIfNotPresent(key);
    }
}

[Serializable]
public class SaveData
{
    /// <summary>
    /// These are static, so every SaveData shares them and they are not among its serialized
    /// fields. The properties below return and replace the delegate, so += through a property reads
    /// it, combines and writes it back.
    /// </summary>
    private static event CoinAmountChangedDelegate onCoinAmountChanged;
    private static event CoinAmountChangedDelegate onCoinsRewarded;
    private static event UpgradeBought onUpgradeBought;

    /// <summary>
    /// Serialized through the Version property; PlayerProfile reads that JSON value to pick
    /// migrations.
    /// </summary>
    private string version = string.Empty;
    private List<string> versionHistory = new List<string>();
    private int coinsCollected = 0;
    private List<string> characterFlags = new List<string>();
    private List<string> levelFlags = new List<string>();
    private List<string> worldFlags = new List<string>();
    private Dictionary<eGameDatabaseCharacters, EmblemFlags> levelEmblems = new Dictionary<eGameDatabaseCharacters, EmblemFlags>();
    private Dictionary<string, bool> levelCompleted = new Dictionary<string, bool>();
    /// <summary>
    /// Keyed by achievement ID; the list controller shows the unlocked icon only for entries whose
    /// achieved flag is true.
    /// </summary>
    private Dictionary<string, AchievementSaveData> achievedAchievements = new Dictionary<string, AchievementSaveData>();
    private Dictionary<string, bool> upgrades = new Dictionary<string, bool>();
    private bool isSFXMuted = false;
    private bool isMusicMuted = false;
    private bool hasTutorialBeenPlayed = false;
    private bool hasStoreTutorialBeenViewed = false;
    private List<string> unviewedDatabaseEntryUnlocks = new List<string>();
    private List<string> databaseEntryUnlocks = new List<string>();
    private List<string> captainManSelectedForWorld = new List<string>();
    /// <summary>
    /// Keyed by statistic type name and filled by the constructor.
    /// </summary>
    private Dictionary<string, StatisticData> statistics = new Dictionary<string, StatisticData>();

    /// <summary>
    /// New saves start on the first prehistory world and level; selectedCharacter starts at the
    /// enum's zero value.
    /// </summary>
    private eGameDatabaseWorlds selectedWorld = eGameDatabaseWorlds.world_prehistory;
    private eGameDatabaseLevels selectedLevel = eGameDatabaseLevels.level_prehistory01;
    private eGameDatabaseCharacters selectedCharacter;
    private bool hasAnyLevelBeenPlayed = false;
    private bool hasPowerupScreenBeenVisited = false;
    private bool hasSuccessScreenBeenDisplayedOnce = false;
    private bool hasViewedFinalBossSuccessScreen = false;
    private bool hasViewedAllEmblemsSuccessScreen = false;
    private bool hasAcknowledgedWorldButtonPulse = false;

    /// <summary>
    /// CoinCountController attaches here so that any assignment to CoinsCollected updates its text.
    /// </summary>
    public static CoinAmountChangedDelegate OnCoinAmountChanged
    {
        get { return onCoinAmountChanged; }
        set { onCoinAmountChanged = value; }
    }

    /// <summary>
    /// CoinCountController uses this to start its count-up animation with the added amount.
    /// </summary>
    public static CoinAmountChangedDelegate OnCoinsRewarded
    {
        get { return onCoinsRewarded; }
        set { onCoinsRewarded = value; }
    }

    public static UpgradeBought OnUpgradeBought
    {
        get { return onUpgradeBought; }
        set { onUpgradeBought = value; }
    }

    public String Version
    {
        get { return version; }
        set { version = value; }
    }

    public List<String> VersionHistory
    {
        get { return versionHistory; }
        set { versionHistory = value; }
    }

    public int CoinsCollected
    {
        get { return coinsCollected; }
        set
        {
            // Setting 12000 stores 9999 and setting -5 stores 0; listeners get the clamped total,
            // not the requested one.
            coinsCollected = Mathf.Clamp(value, 0, 9999);

            if (onCoinAmountChanged != null)
            {
                onCoinAmountChanged(coinsCollected);
            }
        }
    }

    public List<string> CharacterFlags
    {
        get { return characterFlags; }
    }

    public List<string> LevelFlags
    {
        get { return levelFlags; }
    }

    public List<string> WorldFlags
    {
        get { return worldFlags; }
    }

    public List<string> UnviewedDatabaseEntryUnlocks
    {
        get { return unviewedDatabaseEntryUnlocks; }
    }

    public List<string> DatabaseEntryUnlocks
    {
        get { return databaseEntryUnlocks; }
    }

    public List<string> CaptainManSelectedForWorld
    {
        get { return captainManSelectedForWorld; }
    }

    public Dictionary<eGameDatabaseCharacters, EmblemFlags> LevelEmblems
    {
        get { return levelEmblems; }
    }

    public Dictionary<string, bool> LevelCompleted
    {
        get { return levelCompleted; }
    }

    public Dictionary<string, AchievementSaveData> AchievedAchievements
    {
        get { return achievedAchievements; }
    }

    public Dictionary<string, bool> Upgrades
    {
        get { return upgrades; }
    }

    public bool IsSFXMuted
    {
        get { return isSFXMuted; }
        set { isSFXMuted = value; }
    }

    public bool IsMusicMuted
    {
        get { return isMusicMuted; }
        set { isMusicMuted = value; }
    }

    public bool HasTutorialBeenPlayed
    {
        get { return hasTutorialBeenPlayed; }
        set { hasTutorialBeenPlayed = value; }
    }

    public bool HasStoreTutorialBeenViewed
    {
        get { return hasStoreTutorialBeenViewed; }
        set { hasStoreTutorialBeenViewed = value; }
    }

    public Dictionary<string, StatisticData> Statistics
    {
        get { return statistics; }
    }

    public eGameDatabaseWorlds SelectedWorld
    {
        get { return selectedWorld; }
        set { selectedWorld = value; }
    }

    public eGameDatabaseLevels SelectedLevel
    {
        get { return selectedLevel; }
        set { selectedLevel = value; }
    }

    public eGameDatabaseCharacters SelectedCharacter
    {
        get { return selectedCharacter; }
        set { selectedCharacter = value; }
    }

    public bool HasAnyLevelBeenPlayed
    {
        get { return hasAnyLevelBeenPlayed; }
        set { hasAnyLevelBeenPlayed = value; }
    }

    public bool HasPowerupScreenBeenVisited
    {
        get { return hasPowerupScreenBeenVisited; }
        set { hasPowerupScreenBeenVisited = value; }
    }

    public bool HasSuccessScreenBeenDisplayedOnce
    {
        get { return hasSuccessScreenBeenDisplayedOnce; }
        set { hasSuccessScreenBeenDisplayedOnce = value; }
    }

    public bool HasViewedFinalBossSuccessScreen
    {
        get { return hasViewedFinalBossSuccessScreen; }
        set { hasViewedFinalBossSuccessScreen = value; }
    }

    public bool HasViewedAllEmblemsSuccessScreen
    {
        get { return hasViewedAllEmblemsSuccessScreen; }
        set { hasViewedAllEmblemsSuccessScreen = value; }
    }

    public bool HasAcknowledgedWorldButtonPulse
    {
        get { return hasAcknowledgedWorldButtonPulse; }
        set { hasAcknowledgedWorldButtonPulse = value; }
    }

    public SaveData()
    {
        // Covers every integer from 0 to the largest defined value, so a gap in the enum gets a
        // key that is just its number, and negative values get no key.
        for (int enumType = 0; enumType <= Enum.GetValues(typeof(eStatisticType)).Cast<int>().Max(); enumType++)
        {
            statistics.Add(((eStatisticType)enumType).ToString(), new StatisticData());
        }
    }

    public void RewardCoins(int aRewardAmount)
    {
        // This writes the field directly, so OnCoinAmountChanged does not fire here; listeners get
        // the clamped change. With 9990 coins a reward of 50 stores 9999 and reports 9.
        int previousCoins = coinsCollected;
        // A negative reward lowers the total but not below 0: 30 coins and a reward of -50 store 0
        // and report -30.
        coinsCollected = Mathf.Clamp(CoinsCollected + aRewardAmount, 0, 9999);
        if (onCoinsRewarded != null)
        {
            onCoinsRewarded(coinsCollected - previousCoins);
        }
    }
}

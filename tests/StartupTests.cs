using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>J1 start-up and J2 save profile.</summary>
public class StartupTests
{
    /// <summary>Forgets the profile objects PlayerProfileManager keeps in statics, as a new process would.</summary>
    static void ForgetProfiles()
    {
        Harness.SetStatic(typeof(PlayerProfileManager), "profiles", new List<PlayerProfile>());
        Harness.SetStatic(typeof(PlayerProfileManager), "profileNames", new List<string>());
    }

    [Fact]
    public void BootInitializesTheGame()
    {
        Harness.Boot();

        Assert.Equal(System.Enum.GetValues(typeof(eStatisticType)).Length, GameManager.Statistics.Count);
        Assert.Contains(Harness.Log, line => line.Contains("newPlayer"));
        Assert.Contains(Harness.Log, line => line.Contains("gameStarted"));
        Assert.Equal(GameDatabase.Instance.Achievements.Count, AchievementDisplayController.Instance.ContentTransform.childCount);
        Harness.AssertNoFaults();

        // A second Initialize changes nothing (the statistics would be added twice and throw).
        GameManager.Initialize();
        Assert.Equal(System.Enum.GetValues(typeof(eStatisticType)).Length, GameManager.Statistics.Count);
        Assert.Single(GameManager.PlayerInfos);
    }

    [Fact]
    public void ProfileRoundTripsThroughThePlayerPrefsFile()
    {
        Harness.Reset();
        PlayerProfile profile = PlayerProfileManager.GetPlayerProfile("profile0");
        Assert.True(profile.LoadProfile());
        profile.GetData().CoinsCollected = 120;
        profile.GetData().LevelCompleted["level_prehistory01"] = true;
        Assert.True(profile.SaveProfile());

        // A fresh process: PlayerPrefs read back from the file, new profile objects.
        EngineHost.PersistentDataPath = EngineHost.PersistentDataPath;
        ForgetProfiles();
        Harness.Log.Clear();
        PlayerProfile loaded = PlayerProfileManager.GetPlayerProfile("profile0");
        Assert.True(loaded.LoadProfile());
        Assert.Equal(120, loaded.GetData().CoinsCollected);
        Assert.True(loaded.GetData().LevelCompleted["level_prehistory01"]);
        Assert.Equal(new[] { "1.0.0" }, loaded.GetData().VersionHistory);
        Assert.DoesNotContain(Harness.Log, line => line.Contains("newPlayer"));

        // The name list; clearing every profile empties them on file and the list.
        PlayerProfileManager.GetPlayerProfile("profile1");
        Assert.Equal(new[] { "profile0", "profile1" }, JsonConvert.DeserializeObject<string[]>(PlayerPrefs.GetString("PROFILES")));
        PlayerProfileManager.ClearAllProfiles();
        Assert.Equal(0, JsonConvert.DeserializeObject<SaveData>(PlayerPrefs.GetString("profile0")).CoinsCollected);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("PROFILES"));

        // The emptied list is not saved by the game; quitting writes it.
        Application.Quit();
        EngineHost.PersistentDataPath = EngineHost.PersistentDataPath;
        Assert.Equal(string.Empty, PlayerPrefs.GetString("PROFILES"));

        // After the clear a profile starts afresh, and only its name is listed.
        PlayerProfile again = PlayerProfileManager.GetPlayerProfile("profile0");
        Assert.NotSame(loaded, again);
        Assert.Equal(new[] { "profile0" }, JsonConvert.DeserializeObject<string[]>(PlayerPrefs.GetString("PROFILES")));
    }

    [Fact]
    public void OlderProfileIsMigratedAndSavedBack()
    {
        Harness.Reset();
        PlayerPrefs.SetString("profile0", "{\"Version\":\"0.9.0\",\"VersionHistory\":[\"0.9.0\"],\"CoinsCollected\":42}");

        PlayerProfile profile = PlayerProfileManager.GetPlayerProfile("profile0");
        Assert.True(profile.LoadProfile());

        Assert.Equal("1.0.0", profile.GetData().Version);
        Assert.Equal(new[] { "0.9.0", "1.0.0" }, profile.GetData().VersionHistory);
        Assert.Equal(42, profile.GetData().CoinsCollected);
        Assert.Equal("1.0.0", JsonConvert.DeserializeObject<SaveData>(PlayerPrefs.GetString("profile0")).Version);
        Assert.DoesNotContain(Harness.Log, line => line.Contains("newPlayer") || line.StartsWith("Error"));
    }

    [Fact]
    public void BrokenProfilesTakeTheCodesErrorPaths()
    {
        // No version history to stamp: the migration fails inside the try, is logged, and the profile loads unmigrated.
        Harness.Reset();
        PlayerPrefs.SetString("profile0", "{\"CoinsCollected\":7}");
        PlayerProfile profile = PlayerProfileManager.GetPlayerProfile("profile0");
        Assert.True(profile.LoadProfile());
        Assert.Equal(7, profile.GetData().CoinsCollected);
        Assert.Equal(string.Empty, profile.GetData().Version);
        Assert.Contains(Harness.Log, line => line.StartsWith("Error") && line.Contains("Versioning profile encountered a JSON parsing error"));

        // Corrupt JSON: the parse outside the try throws to the caller, so start-up stops before the statistics.
        Harness.Reset();
        PlayerPrefs.SetString("profile0", "{corrupt");
        Assert.ThrowsAny<JsonException>(() => GameManager.Initialize());
        Assert.Empty(GameManager.PlayerInfos);
        Assert.Empty(GameManager.Statistics);
    }
}

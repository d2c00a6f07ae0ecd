/*
 * Tests the achievement banner, the achievement list and the final screen through whole engine
 * frames. Each test boots the game, changes statistics, the profile or the database through their
 * public calls, runs frames or presses keys, and then checks what the UI shows and what the
 * profile saved. Stored reads a second profile from PlayerPrefs, so its checks see only what was
 * written there and not the live profile in memory. Banner builds the object tree that the banner
 * controller expects and hands it the parts it reads.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J18 achievements and J19 the final screen.</summary>
public class AchievementTests
{
    /// <summary>The banner as a scene holds it.</summary>
    static AchievementController Banner(out GameObject panel, out Text title)
    {
        // Passing Animation to the constructor adds the component at once, so it can be read back
        // below as the banner's player.
        GameObject root = new GameObject("AchievementBanner", typeof(Animation));
        panel = new GameObject("Panel");
        panel.transform.SetParent(root.transform, false);
        // The title sits on the panel, so the test can read the shown name from the same panel
        // whose active state marks the banner as visible.
        title = panel.AddComponent<Text>();
        AchievementController banner = root.AddComponent<AchievementController>();
        Harness.Set(banner, "achievementText", title);
        Harness.Set(banner, "descriptionText", new GameObject().AddComponent<Text>());
        Harness.Set(banner, "player", root.GetComponent<Animation>());
        Harness.Set(banner, "achievementDisplayAnimation", Resources.Load<AnimationClip>("Art/Animations/UI/AchievementShow"));
        Harness.Set(banner, "uiObject", panel);
        return banner;
    }

    /// <summary>The profile as saved to PlayerPrefs.</summary>
    internal static SaveData Stored()
    {
        // A fresh profile under the same name loads its data from PlayerPrefs, so the checks only
        // pass if the profile was actually written there.
        PlayerProfile stored = new PlayerProfile("profile0");
        stored.LoadProfile();
        return stored.GetData();
    }

    [Fact]
    public void AchievementCompletesWhenItsStatisticPassesTheThreshold()
    {
        Harness.Boot();
        Banner(out GameObject panel, out Text title);
        Statistic coins = GameManager.Statistics[eStatisticType.CoinCount.ToString()];

        // By these checks, 99 coins is one short: nothing is shown or achieved, and completion is
        // 99/100 = 0.99.
        coins.SetData(99);
        EngineHost.RunFrame();
        Assert.False(panel.activeSelf);
        Assert.False(Achievement.GetSaveData("achievement_coins").achieved);
        Assert.Equal(0.99f, Achievement.GetSaveData("achievement_coins").completionPercentage, 3);

        // Two at once: shown one after the other; the profile is saved.
        coins.SetData(100);
        GameManager.Statistics[eStatisticType.TimeCollected.ToString()].SetData(60);
        EngineHost.RunFrame();
        Assert.True(panel.activeSelf);
        Assert.Equal(Localization.GetTranslation("key_achievement_coins_name"), title.text);
        // The coins achievement has to be in the saved profile already on the first frame it
        // shows.
        Assert.True(Stored().AchievedAchievements["achievement_coins"].achieved);
        EngineHost.RunFrame();
        Assert.Equal(Localization.GetTranslation("key_achievement_time_name"), title.text);

        // Achieved once: later changes show no banner again.
        EngineHost.RunFrame();
        coins.SetData(150);
        EngineHost.RunFrames(2);
        Assert.False(panel.activeSelf);
        Harness.AssertNoFaults();
    }

    /// <summary>
    /// The data trace each threshold type: for MoreThan, 30 seconds showing 0.5 gives a divisor of
    /// 60; for EqualTo, 0.5 of the coins is half done and 1 is achieved; for LessThan, 0.5 passes
    /// and 1 does not.
    /// </summary>
    [Theory]
    [InlineData(eStatisticType.TimeCollected, 30f, "achievement_time", false, 0.5f)]          // MoreThan: value / (threshold + 1)
    [InlineData(eStatisticType.CoinPercentCollectedInALevel, 0.5f, "achievement_allcoins", false, 0.5f)] // EqualTo with percentage
    [InlineData(eStatisticType.CoinPercentCollectedInALevel, 1f, "achievement_allcoins", true, 1f)]
    [InlineData(eStatisticType.TimersCollectedDuringBoss, 0.5f, "achievement_bossnotimers", false, 0f)] // no percentage shown
    [InlineData(eStatisticType.TimeSinceEnemyDefeated, 0.5f, "achievement_quickdefeat", true, 1f)]     // LessThan
    [InlineData(eStatisticType.TimeSinceEnemyDefeated, 1f, "achievement_quickdefeat", false, 0f)]
    public void ConditionsDecideByTheirThresholdType(eStatisticType statistic, float value, string id, bool achieved, float shown)
    {
        Harness.Boot();
        AchievementDisplayController display = AchievementDisplayController.Instance;
        Harness.Set(display, "lockedSprite", Resources.Load<Sprite>("Art/UI/Locked"));
        Harness.Set(display, "unlockedSprite", Resources.Load<Sprite>("Art/UI/Unlocked"));
        // The statistic is set before the list is built, so the entries show the new progress.
        GameManager.Statistics[statistic.ToString()].SetData(value);
        Achievement achievement = GameDatabase.Instance.Achievements.First(a => a.ID == id);

        display.ShowAchievements();
        // Entries are created in database order, so the achievement's database index is also its
        // child index.
        AchievementEntryController entry = display.ContentTransform.GetChild(GameDatabase.Instance.Achievements.IndexOf(achievement)).GetComponent<AchievementEntryController>();

        Assert.Equal(achieved, Achievement.GetSaveData(id).achieved);
        Assert.Equal(shown, achievement.GetCompletionPercentage(), 3);
        // The bar's fill is scaled along x by the completion, capped at 1.
        Assert.Equal(Mathf.Min(shown, 1f), entry.ProgressBar.transform.Find("Fill").localScale.x, 3);
        Assert.Same(achieved ? display.UnlockedSprite : display.LockedSprite, entry.AchievementImage.sprite);
        // The expected label is the "complete" text once completion reaches 1; otherwise a
        // percentage achievement shows its fraction formatted with P0 (0.5 in the current
        // culture), and any other shows a single space.
        string text = shown >= 1f ? Localization.GetTranslation("key_achievementdisplay_complete")
            : achievement.IsPercentageAchievement() ? string.Format("{0:P0}", shown) : " ";
        Assert.Equal(text, entry.AchievementCompletionPercentageText.text);

        // Escape has to close the list on the next frame.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFrame();
        Assert.False(display.gameObject.activeSelf);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void FinalScreenShowsOnceAfterTheFinalBossThenOnceForAllEmblems()
    {
        Harness.Boot();
        PlayerProfile profile = GameManager.GetMainPlayer().GetPlayerProfile();
        // Marking the final boss level as completed is the first condition for the final screen.
        profile.GetData().LevelCompleted[GameDatabase.Instance.GetLevel(eGameDatabaseLevels.level_groovetopiaBoss).ID] = true;
        foreach (WorldGameDatabaseEntry world in GameDatabase.Instance.Worlds)
        {
            foreach (LevelGameDatabaseEntry level in world.Levels)
            {
                // Exactly the total: tutorial levels count 3 emblems, the others 3 per character.
                bool both = world.ID != "world_tutorial";
                GameDatabase.Instance.SetLevelEmblemCount(profile, eGameDatabaseCharacters.character_kiddanger, level.ID, new[] { true, true, true });
                GameDatabase.Instance.SetLevelEmblemCount(profile, eGameDatabaseCharacters.character_captainman, level.ID, new[] { both, both, both });
            }
        }
        // The scene builder assigns this when the FinalScreen scene is built, so the test can
        // reach the controller it created.
        FinalScreenMenuController finalScreen = null;
        EngineHost.RegisterSceneBuilder("FinalScreen", scene =>
        {
            GameObject root = new GameObject("FinalScreen");
            // The root stays inactive until both text objects are created, hidden and assigned, so
            // the controller is only switched on once its fields are set.
            root.SetActive(false);
            finalScreen = root.AddComponent<FinalScreenMenuController>();
            foreach (string text in new[] { "finalBossText", "allEmblemsText" })
            {
                GameObject child = new GameObject(text);
                child.SetActive(false);
                child.transform.SetParent(root.transform, false);
                Harness.Set(finalScreen, text, child);
            }
            root.SetActive(true);
        });
        // Reads the active scene's name each time it is called, after every load.
        Func<string> active = () => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        // Continue on the success screen (at its Complete stage, set by its animation event).
        foreach (string shown in new[] { "finalBossText", "allEmblemsText", null })
        {
            // Cleared so that a pass which never builds the final screen cannot reuse the
            // controller from the pass before.
            finalScreen = null;
            SuccessMenuController success = Harness.Instantiate<SuccessMenuController>("Prefabs/SuccessScreen");
            success.ProvideScoringData(new LevelScoringData(), null);
            // The stage enum is a private nested type, so it is looked up by reflection and parsed
            // by name before it is sent as a message.
            success.SendMessage("ChangeStage", Enum.Parse(typeof(SuccessMenuController).GetNestedType("eAnimationStage", System.Reflection.BindingFlags.NonPublic), "Complete"));
            EngineHost.RunFrame();
            success.OnContinue();
            Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel()));
            if (shown != null)
            {
                Assert.Equal("FinalScreen", active());
                // GetComponentsInChildren skips inactive objects by default, so matching exactly
                // the root and one child proves that only the expected text is active.
                Assert.Equal(new[] { finalScreen.transform, finalScreen.transform.Find(shown) }, finalScreen.GetComponentsInChildren<Transform>());
                finalScreen.OnContinue();
                Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel()));
            }
            Assert.Equal("LevelSelect", active());
        }
        // Both viewed flags must be saved to PlayerPrefs, which is why the third pass skips the
        // final screen.
        Assert.True(Stored().HasViewedFinalBossSuccessScreen && Stored().HasViewedAllEmblemsSuccessScreen);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void InitializingTheListAgainRebuildsItOnceAndHidesIt()
    {
        Harness.Boot();
        AchievementDisplayController display = AchievementDisplayController.Instance;
        // The list is shown once and then initialized again; after a frame it must hold one entry
        // per achievement, not a second set, and be hidden.
        display.ShowAchievements();
        display.Initialize();
        EngineHost.RunFrame();
        Assert.Equal(GameDatabase.Instance.Achievements.Count, display.ContentTransform.childCount);
        Assert.False(display.gameObject.activeSelf);
        Harness.AssertNoFaults();
    }
}

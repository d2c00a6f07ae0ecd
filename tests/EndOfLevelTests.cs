/*
 * Plays real levels through LevelHarness, drives them to their end and checks what the game shows,
 * saves and counts on a win or a loss. Win puts the pawn in the end zone, waits for the end
 * animation state and sends the message that moves on to the post-game screen. A loss comes from
 * the short scene's timers running out. Saved results are checked by loading the profile again
 * through SavedData. Leave waits out the level load, then checks the scene, the level-select
 * startup state and the time scale. The end screens ignore a button until their animations finish,
 * so each screen test presses once early, finishes the animation, then presses again.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>J14 finish a level and J15 fail a level.</summary>
public class EndOfLevelTests
{
    const eGameDatabaseCharacters Kid = eGameDatabaseCharacters.character_kiddanger;

    /// <summary>Plays the level on the G3/ShortLevel scene (1 s timers, no coins, enemies or end zone).</summary>
    static GameMode PlayShortLevel(eGameDatabaseLevels level)
    {
        return LevelHarness.Play("G3/ShortLevel", level, Kid);
    }

    /// <summary>Runs the pawn into the end zone and fires the end clip's event; returns the success screen.</summary>
    static SuccessMenuController Win(GameMode gameMode)
    {
        // The pawn is placed directly in the end zone rather than run there.
        LevelHarness.Player.Pawn.transform.position = new Vector3(136, 0.5f, 0);
        Assert.True(EngineHost.RunUntil(() => gameMode.GameState.StateMachine.CurrentState == eGameState.EndAnimation, 300));
        gameMode.SendMessage("GoToWaitingToPostGame");
        // One frame after the message, the post-game screen exists and can be found.
        EngineHost.RunFrame();
        return UnityEngine.Object.FindObjectOfType<SuccessMenuController>();
    }

    static SaveData SavedData()
    {
        // A fresh PlayerProfile shows what the profile loads, not the in-memory state of the
        // running game.
        PlayerProfile saved = new PlayerProfile("profile0");
        saved.LoadProfile();
        return saved.GetData();
    }

    static float Stat(eStatisticType type)
    {
        return GameManager.Statistics[type.ToString()].GetData();
    }

    /// <summary>Presses a leaving button; the scene it loads and the level-select state it leaves (null: not set).</summary>
    static void Leave(Action button, string scene, string startupState)
    {
        // Reset first so that a button which never sets the startup state leaves NONE, which a
        // null expectation stands for.
        CommonLevelSelectUIController.StartupState = CommonLevelSelectUIController.eLevelSelectState.NONE;
        button();
        Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel(), 3000));
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(startupState ?? "NONE", CommonLevelSelectUIController.StartupState.ToString());
        // Leaving must restore normal time even from the failure screen, which holds it at 0.
        Assert.Equal(1f, Time.timeScale);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ReachingTheEndZoneSavesTheWin()
    {
        GameMode gameMode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, Kid);
        // With 90 coins and 11 enemies, both percentages read 1 and all 3 emblems are earned for
        // Kid, as the asserts below expect.
        gameMode.LevelScoring.CollectedCoinCount = 90;
        gameMode.LevelScoring.DefeatedEnemiesCount = 11;

        SuccessMenuController screen = Win(gameMode);

        Assert.NotNull(screen);
        Assert.Equal(eGameState.WaitingPostGame, gameMode.GameState.StateMachine.CurrentState);
        Assert.Equal(eGameWinState.Win, gameMode.LevelScoring.WinState);
        SaveData data = SavedData();
        Assert.Equal(90, data.CoinsCollected);
        Assert.Equal(3, data.LevelEmblems[Kid].CountEmblemsSet("level_prehistory01"));
        Assert.True(data.LevelCompleted["level_prehistory01"]);
        Assert.Contains("level_prehistory01_LevelBeaten", data.LevelFlags);
        Assert.Equal(1f, Stat(eStatisticType.CoinPercentCollectedInALevel));
        Assert.Equal(1f, Stat(eStatisticType.EnemyPercentDefeatedInALevel));
        // TimeRemaining takes the timer's value at the win.
        Assert.Equal(gameMode.GameState.Timer.TimeLeft, Stat(eStatisticType.TimeRemaining));
        Assert.Equal(1f, Stat(eStatisticType.LevelsWithAllEmblemsCollected));
        Assert.Equal(1f, Stat(eStatisticType.LevelsCompleted));
        Assert.Contains(Harness.Log, line => line.Contains("levelResult=Win") && line.Contains("emblemsEarned=3"));
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ASecondWinCountsOnlyTheEmblemsItEarnsAndNothingAsNew()
    {
        GameMode gameMode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, Kid);
        gameMode.LevelScoring.CollectedCoinCount = 90;
        gameMode.LevelScoring.DefeatedEnemiesCount = 11;
        Win(gameMode);
        // EndGame closes the first run before the same scene is loaded again. SetGameInProgress is
        // then sent to put the reloaded mode into play.
        GameManager.ActiveGameMode.EndGame();
        LevelManager.Instance.LoadLevel(eScene.Prehistory01);
        Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel(), 3000));
        gameMode = GameManager.ActiveGameMode;
        gameMode.SendMessage("SetGameInProgress");
        // 5 coins earns this run 1 emblem, with none new because the first win saved all 3. The
        // saved coin total becomes 90 + 5 = 95, while the coin percentage, all-emblem and
        // completed-level statistics stay at 1 rather than dropping or counting the level twice.
        gameMode.LevelScoring.CollectedCoinCount = 5;

        Win(gameMode);

        Assert.Equal(1, gameMode.LevelScoring.EmblemCount);
        Assert.Equal(0, gameMode.LevelScoring.NewEmblemCount);
        SaveData data = SavedData();
        Assert.Equal(95, data.CoinsCollected);
        Assert.Equal(3, data.LevelEmblems[Kid].CountEmblemsSet("level_prehistory01"));
        Assert.Equal(1f, Stat(eStatisticType.CoinPercentCollectedInALevel));
        Assert.Equal(1f, Stat(eStatisticType.LevelsWithAllEmblemsCollected));
        Assert.Equal(1f, Stat(eStatisticType.LevelsCompleted));
    }

    [Theory]
    [InlineData(eGameDatabaseLevels.level_tutorial, "Continue", "LevelSelect", "LEVEL")]
    [InlineData(eGameDatabaseLevels.level_tutorial, "Replay", "Tutorial", null)]
    [InlineData(eGameDatabaseLevels.level_prehistory01, "Replay", "LevelSelect", "POWERUP")]
    public void TheSuccessScreenTalliesItsStagesThenLeaves(eGameDatabaseLevels level, string button, string scene, string startupState)
    {
        GameMode gameMode = LevelHarness.Play(level, Kid);
        gameMode.LevelScoring.DefeatedEnemiesCount = 1;
        SuccessMenuController screen = Win(gameMode);
        // The button is pressed while the tally is still running. The next frame shows that no
        // level load started, so the press was ignored.
        Action leave = button == "Continue" ? (Action)screen.OnContinue : screen.OnGameRestart;
        leave();
        EngineHost.RunFrame();
        Assert.False(LevelManager.Instance.IsLoadingLevel());

        Type stage = typeof(SuccessMenuController).GetNestedType("eAnimationStage", System.Reflection.BindingFlags.NonPublic);
        // The NonPublic nested enum is parsed by name. Each stage is finished by setting its
        // interpolation to 1 and running a frame before the next stage is entered, walking through
        // Coins, Time and Complete.
        screen.SendMessage("StartTextAnimations");
        foreach (string next in new[] { "Coins", "Time", "Complete" })
        {
            Harness.Set(screen, "interpolationAmount", 1f);
            EngineHost.RunFrame();
            screen.SendMessage("ChangeStage", Enum.Parse(stage, next));
        }
        EngineHost.RunFrame();

        ScoringCriteria criteria = GameDatabase.Instance.GetLevel(level).ScoringCriteria;
        // One enemy was set as defeated, so the enemy line reads 1 over the level's goal. The time
        // line pairs the run's time with the goal, both formatted by ToTime.
        Assert.Equal("1/" + criteria.EnemyGoal, Harness.Get<UnityEngine.UI.Text>(Harness.Get<object>(screen, "enemiesBashed"), "text").text);
        Assert.Equal(StringUtilities.ToTime(gameMode.LevelScoring.Time) + "/" + StringUtilities.ToTime(criteria.TimeGoal), Harness.Get<UnityEngine.UI.Text>(Harness.Get<object>(screen, "time"), "text").text);
        Assert.True(screen.IsSuccessScreenComplete());
        // Pressing the same button again now leaves. Continue from the tutorial goes to
        // LevelSelect at LEVEL, Replay of the tutorial reloads Tutorial, and Replay of
        // prehistory01 goes to LevelSelect at POWERUP.
        Leave(leave, scene, startupState);
    }

    [Fact]
    public void AFirstTutorialRunLostOnTimeShowsTheFailureScreenAndSaves()
    {
        GameMode gameMode = PlayShortLevel(eGameDatabaseLevels.level_tutorial);
        // Set before the run so the test can see that the loss leaves it unchanged.
        GameManager.Statistics[eStatisticType.CoinPercentCollectedInALevel.ToString()].SetData(0.5f);

        // Running out the short scene's timers ends the run without a win.
        Assert.True(EngineHost.RunUntil(() => gameMode.GameState.StateMachine.CurrentState == eGameState.EndAnimation, 300));
        gameMode.SendMessage("GoToWaitingToPostGame");
        EngineHost.RunFrame();

        Assert.NotNull(UnityEngine.Object.FindObjectOfType<FailureMenuController>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<SuccessMenuController>());
        Assert.Equal(eGameWinState.Loss, gameMode.LevelScoring.WinState);
        Harness.AssertNoFaults();
        Assert.Contains(Harness.Log, line => line.Contains("levelResult=Loss"));
        SaveData data = SavedData();
        // The loss leaves zero emblems, no completion entry and no LevelBeaten flag in the saved
        // profile.
        Assert.Equal(0, data.LevelEmblems[Kid].CountEmblemsSet("level_tutorial"));
        Assert.False(data.LevelCompleted.ContainsKey("level_tutorial"));
        Assert.DoesNotContain("level_tutorial_LevelBeaten", data.LevelFlags);
        Assert.Equal(0.5f, Stat(eStatisticType.CoinPercentCollectedInALevel));
        Assert.Equal(0f, Stat(eStatisticType.EnemyPercentDefeatedInALevel));
    }

    [Theory]
    [InlineData(eGameDatabaseLevels.level_tutorial, "Restart", "Tutorial", null)]
    [InlineData(eGameDatabaseLevels.level_prehistory01, "Restart", "LevelSelect", "POWERUP")]
    [InlineData(eGameDatabaseLevels.level_tutorial, "Quit", "LevelSelect", "LEVEL")]
    [InlineData(eGameDatabaseLevels.level_tutorial, "Store", "Store", null)]
    public void TheFailureScreenWaitsForItsEntranceThenLeaves(eGameDatabaseLevels level, string button, string scene, string startupState)
    {
        GameMode gameMode = PlayShortLevel(level);
        Assert.True(EngineHost.RunUntil(() => gameMode.GameState.StateMachine.CurrentState == eGameState.EndAnimation, 300));
        gameMode.SendMessage("GoToWaitingToPostGame");
        EngineHost.RunFrame();
        FailureMenuController screen = UnityEngine.Object.FindObjectOfType<FailureMenuController>();
        Action leave = button == "Restart" ? (Action)screen.OnGameRestart : button == "Quit" ? (Action)screen.OnGameQuit : screen.OnStoreButtonClicked;
        leave();
        EngineHost.RunFrame();
        // The first press happens before the entrance has ended, so no load starts.
        Assert.False(LevelManager.Instance.IsLoadingLevel());

        // AnimationEnded finishes the entrance, and the screen then holds the game at time scale 0
        // until a button leaves.
        screen.SendMessage("AnimationEnded");
        Assert.Equal(0f, Time.timeScale);

        Leave(leave, scene, startupState);
        // Restart of the tutorial reloads the level with a new game mode waiting to start. The
        // other cases end with no active game mode.
        if (button == "Restart" && level == eGameDatabaseLevels.level_tutorial)
        {
            Assert.NotSame(gameMode, GameManager.ActiveGameMode);
            Assert.Equal(eGameState.WaitingToStartGame, GameManager.ActiveGameMode.GameState.StateMachine.CurrentState);
        }
        else
        {
            Assert.Null(GameManager.ActiveGameMode);
        }
    }

    [Fact]
    public void TheFailureScreenChangesToTheSceneSetOnItsPrefab()
    {
        Harness.Boot();
        FailureMenuController prefab = Harness.Instantiate<FailureMenuController>("Prefabs/FailureScreen");
        // The field is set on this instance before it is copied, so the copy's ChangeScene must
        // use the Store value carried over.
        Harness.Set(prefab, "sceneToTransitionTo", eScene.Store);
        FailureMenuController screen = UnityEngine.Object.Instantiate(prefab.gameObject).GetComponent<FailureMenuController>();
        Leave(screen.ChangeScene, "Store", null);
    }
}

/*
 * Plays the test level with xUnit. LevelHarness loads it up to the countdown or runs it into play,
 * and the assertions read the game state, input groups, HUD texts, scene objects and Harness.Log.
 * Each test starts from Harness.Boot, so static state left by an earlier test does not carry over.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J9 play a level: load, set up, count down, play.</summary>
public class LevelTests
{
    /// <summary>
    /// Each row pairs a character with the name its pawn object starts with, its starting timer in
    /// seconds and the name expected in the logged level-start line.
    /// </summary>
    [Theory]
    [InlineData(eGameDatabaseCharacters.character_kiddanger, "KidDangerPawn", 120, "Kid Danger")]
    [InlineData(eGameDatabaseCharacters.character_captainman, "CaptainManPawn", 100, "Captain Man")]
    public void ALevelLoadsCountsDownAndPlaysWithTheSelectedCharacter(eGameDatabaseCharacters character, string pawn, float seconds, string characterName)
    {
        GameMode gameMode = LevelHarness.Load(eGameDatabaseLevels.level_prehistory01, character);

        Assert.Equal(eGameState.WaitingToStartGame, gameMode.GameState.StateMachine.CurrentState);
        // A second of countdown leaves the timer at its full value: 120 for Kid Danger stays 120
        // until SetGameInProgress.
        EngineHost.RunSeconds(1);
        Assert.Equal(seconds, gameMode.GameState.Timer.TimeLeft);
        Assert.False(ContactInput.IsGroupActive(eInputGroupType.Gameplay));

        gameMode.SendMessage("SetGameInProgress");
        EngineHost.RunSeconds(3);

        Assert.Equal(eGameState.InProgress, gameMode.GameState.StateMachine.CurrentState);
        Assert.True(ContactInput.IsGroupActive(eInputGroupType.Gameplay));
        // Three seconds of play take three off the timer, for example 120 to about 117, compared
        // to one decimal place.
        Assert.Equal(seconds - 3, gameMode.GameState.Timer.TimeLeft, 1);
        PlayerController player = LevelHarness.Player;
        Assert.StartsWith(pawn, player.Pawn.name);
        Assert.Same(player, player.Pawn.PawnController);
        Assert.Single(Object.FindObjectsOfType<PlayerController>());
        Assert.Single(Object.FindObjectsOfType<PlayerHUD>());
        Assert.Equal(StringUtilities.ToTime(gameMode.GameState.Timer.TimeLeft), Harness.Get<Text>(gameMode.MainHUD, "timerText").text);
        Assert.Equal("0", Harness.Get<Text>(gameMode.MainHUD, "coinText").text);
        Assert.Contains(Harness.Log, line => line.Contains("TrackState Level Start") && line.Contains("characterName=" + characterName));
        Harness.AssertNoFaults();
    }

    [Fact]
    public void TheHUDShowsCoinsForAGameModeWithoutAGameState()
    {
        GameMode gameMode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger);
        // Disabling the game mode stops its per-frame updates, so clearing its private gameState
        // lets the next frame test the HUD without a game state.
        gameMode.enabled = false;
        Harness.Set(gameMode, "gameState", null);
        gameMode.LevelScoring.CollectedCoinCount = 5;
        EngineHost.RunFrame();
        Assert.Equal("5", Harness.Get<Text>(gameMode.MainHUD, "coinText").text);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void TheLevelIsSetUpOnceAfterAllItsScenesAreLoaded()
    {
        bool backgroundLoaded = false, loadedAtComplete = false;
        string background = GameDatabase.Instance.GetLevel(eGameDatabaseLevels.level_prehistory01).AuxiliaryScenes[0];
        LevelHarness.Load(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger, levelInfo =>
        {
            // Runs while the primary scene loads, so the auxiliary scene's builder and the
            // completion handler are in place before either is needed. loadedAtComplete records
            // whether the background had been built when completion fired.
            EngineHost.RegisterSceneBuilder(background, scene => backgroundLoaded = true);
            LevelManager.OnLevelLoadingComplete += () => loadedAtComplete = backgroundLoaded;
        });

        Assert.True(loadedAtComplete);
        Assert.Single(Object.FindObjectsOfType<PlayerHUD>());
        Assert.Single(Object.FindObjectsOfType<PlayerController>());
        Assert.Equal(2, Object.FindObjectsOfType<Camera>().Length);
        Harness.AssertNoFaults();
    }
}

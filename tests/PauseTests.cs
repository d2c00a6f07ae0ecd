/*
 * Tests pausing a level with xUnit: from the HUD button, from the app losing focus during the
 * countdown, and through the pause menu's resume, restart and quit. Each test checks the game
 * state, time scale, input group, sound group volumes, timer and pawn position, or else the scene
 * reached after loading ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>J16 pause: the HUD's pause button or the app leaving the foreground, then the pause menu.</summary>
public class PauseTests
{
    /// <summary>
    /// Reads a sound group's current Volume from the database, the value that the pause assertions
    /// expect at -80.
    /// </summary>
    static float Volume(eSoundGroup group)
    {
        return SoundGroupDatabase.Instance.GetSoundGroup(group).Volume;
    }

    [Fact]
    public void PauseFreezesTheGameAndResumeRestoresIt()
    {
        GameMode gameMode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger);
        // A second of play comes first, so the timer and player have moved before pausing.
        EngineHost.RunSeconds(1);
        float music = Volume(eSoundGroup.Music);

        gameMode.MainHUD.PauseGame();
        // Timer and pawn position are taken after pausing, and two seconds later they must be
        // unchanged.
        float timeLeft = gameMode.GameState.Timer.TimeLeft;
        Vector3 position = LevelHarness.Player.Pawn.transform.position;
        EngineHost.RunSeconds(2);

        Assert.Equal(eGameState.Paused, gameMode.GameState.StateMachine.CurrentState);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(ContactInput.IsGroupActive(eInputGroupType.Gameplay));
        Assert.Equal(-80f, Volume(eSoundGroup.Gameplay));
        Assert.Equal(-80f, Volume(eSoundGroup.VoiceOver));
        Assert.Equal(-80f, Volume(eSoundGroup.Music));
        Assert.True(Harness.Get<GameObject>(gameMode.PauseController, "pauseScreen").activeSelf);
        Assert.Equal(timeLeft, gameMode.GameState.Timer.TimeLeft);
        Assert.Equal(position, LevelHarness.Player.Pawn.transform.position);

        gameMode.PauseController.OnGameResume();
        EngineHost.RunSeconds(1);

        Assert.Equal(eGameState.InProgress, gameMode.GameState.StateMachine.CurrentState);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(ContactInput.IsGroupActive(eInputGroupType.Gameplay));
        // Music returns to the volume read before the pause.
        Assert.Equal(music, Volume(eSoundGroup.Music));
        Assert.False(Harness.Get<GameObject>(gameMode.PauseController, "pauseScreen").activeSelf);
        // Resumed play takes one second off the timer, for example from about 119 to about 118,
        // compared to one decimal place.
        Assert.Equal(timeLeft - 1, gameMode.GameState.Timer.TimeLeft, 1);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void LeavingTheAppDuringTheCountdownResumesIntoTheCountdown()
    {
        GameMode gameMode = LevelHarness.Load(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger);

        EngineHost.SetApplicationPaused(true);
        EngineHost.SetApplicationFocus(false);
        EngineHost.RunFrame();
        Assert.Equal(eGameState.Paused, gameMode.GameState.StateMachine.CurrentState);
        EngineHost.SetApplicationFocus(true);
        // Getting focus back and unpausing the app does not resume play, so the game stays Paused
        // until OnGameResume.
        EngineHost.SetApplicationPaused(false);
        EngineHost.RunFrame();
        Assert.Equal(eGameState.Paused, gameMode.GameState.StateMachine.CurrentState);

        gameMode.PauseController.OnGameResume();
        EngineHost.RunSeconds(1);

        // Resume returns to the countdown rather than to play. The timer stays at 120 until
        // SetGameInProgress, and one second after that it reads 119.
        Assert.Equal(eGameState.WaitingToStartGame, gameMode.GameState.StateMachine.CurrentState);
        Assert.Equal(120f, gameMode.GameState.Timer.TimeLeft);
        gameMode.SendMessage("SetGameInProgress");
        EngineHost.RunSeconds(1);
        Assert.Equal(119f, gameMode.GameState.Timer.TimeLeft, 1);
    }

    [Theory]
    [InlineData(true, "Prehistory01")]
    [InlineData(false, "LevelSelect")]
    public void RestartReloadsTheLevelAndQuitGoesToLevelSelect(bool restart, string scene)
    {
        GameMode gameMode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger);
        gameMode.MainHUD.PauseGame();
        // Set to NONE first, so the later check shows that quit sets LEVEL and restart leaves
        // NONE.
        CommonLevelSelectUIController.StartupState = CommonLevelSelectUIController.eLevelSelectState.NONE;

        if (restart)
        {
            gameMode.PauseController.OnGameRestart();
        }
        else
        {
            gameMode.PauseController.OnGameQuit();
        }
        Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel(), 3000));

        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        // Unity's overloaded equality makes a destroyed game mode compare equal to null, so the
        // old game mode is gone in both cases.
        Assert.True(gameMode == null);
        Assert.Equal(restart ? 1 : 0, Object.FindObjectsOfType<PauseMenuController>().Length);
        // Restart gives a new active game mode in its countdown. After quit there is none, and ?.
        // yields null.
        Assert.Equal(restart ? eGameState.WaitingToStartGame : (eGameState?)null, GameManager.ActiveGameMode?.GameState.StateMachine.CurrentState);
        Assert.Equal(restart ? "NONE" : "LEVEL", CommonLevelSelectUIController.StartupState.ToString());
        Assert.Contains(Harness.Log, line => line.Contains("levelResult=Abandon"));
        Harness.AssertNoFaults();
    }

    [Fact]
    public void QuittingALevelWhoseEndZoneListHasAnEmptySlotLeavesCleanly()
    {
        // The build callback appends a null entry to LevelEndZones before play starts.
        GameMode gameMode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger, levelInfo => levelInfo.LevelEndZones.Add(null));
        gameMode.MainHUD.PauseGame();
        gameMode.PauseController.OnGameQuit();
        Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel(), 3000));

        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        Harness.AssertNoFaults();
    }
}

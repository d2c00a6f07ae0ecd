/*
 * Per-level game flow driven by a finite state machine. The constructor registers each allowed
 * transition with a callback into GameMode, so advancing the machine runs scene setup, countdown,
 * play, end animation, results and exit in order. Pausing and resuming are transitions too. They
 * toggle gameplay input, mute or unmute the gameplay, voice-over and music groups, show the pause
 * overlay, freeze Time.timeScale, and stop or restart the shared GameTimer. Player states are only
 * collected here.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameState
{
    private GameTimer timer;
    private GameMode gameMode;
    private List<PlayerState> playerStates = new List<PlayerState>();
    private FiniteStateMachine<eGameState> stateMachine = new FiniteStateMachine<eGameState>();
    /// <summary>
    /// Time scale saved when pausing, so that resuming restores it rather than assuming 1.
    /// </summary>
    private float originalTimeScale = 1.0f;

    public GameState(GameMode gameMode)
    {
        this.gameMode = gameMode;

        stateMachine.Initialize(eGameState.EnteringScene);

        stateMachine.AddTransition(eGameState.EnteringScene, eGameState.StartAnimation, OnStartAnimation);
        stateMachine.AddTransition(eGameState.StartAnimation, eGameState.WaitingToStartGame, OnWaitingToStartGame);
        // Pausing is allowed during the pre-game countdown as well as during play, and each has
        // its own resume path back to the state it left.
        stateMachine.AddTransition(eGameState.WaitingToStartGame, eGameState.Paused, OnGamePause);
        stateMachine.AddTransition(eGameState.Paused, eGameState.WaitingToStartGame, OnGameResume);

        stateMachine.AddTransition(eGameState.WaitingToStartGame, eGameState.InProgress, OnStartGame);
        stateMachine.AddTransition(eGameState.InProgress, eGameState.EndAnimation, OnEndAnimation);
        stateMachine.AddTransition(eGameState.EndAnimation, eGameState.WaitingPostGame, OnGameEnd);

        stateMachine.AddTransition(eGameState.InProgress, eGameState.Paused, OnGamePause);
        stateMachine.AddTransition(eGameState.Paused, eGameState.InProgress, OnGameResume);

        // Quitting from play or from pause reports the end to analytics as a quit before going to
        // the menu. Leaving from WaitingPostGame goes to the menu without that report.
        stateMachine.AddTransition(eGameState.InProgress, eGameState.LeavingScene, OnGameQuit);
        stateMachine.AddTransition(eGameState.Paused, eGameState.LeavingScene, OnGameQuit);

        stateMachine.AddTransition(eGameState.WaitingPostGame, eGameState.LeavingScene, OnLeavingGame);

        // Created with 0 and with gameMode.OnTimerCompleted as its completion callback; it does
        // not run until OnStartGame starts it.
        timer = new GameTimer(0.0f, this.gameMode.OnTimerCompleted);
    }

    #region Properties
    public List<PlayerState> PlayerStates
    {
        get { return playerStates; }
    }

    public FiniteStateMachine<eGameState> StateMachine
    {
        get { return stateMachine; }
    }

    public GameTimer Timer
    {
        get { return timer; }
    }
    #endregion

    public void AddPlayer(PlayerController playerController)
    {
        playerStates.Add(new PlayerState(playerController));
    }

    #region Event Callbacks
    void OnStartAnimation()
    {
        gameMode.InitializePlayers();
        gameMode.SpawnPlayers();
        
        // Advancing immediately means StartAnimation is only passed through, once players have
        // been set up and spawned.
        StateMachine.Advance(eGameState.WaitingToStartGame);
    }

    void OnWaitingToStartGame()
    {
        gameMode.BeginGame();
    }

    void OnStartGame()
    {
        gameMode.ActivatePlayers();
        timer.Start();
    }

    /// <summary>
    /// Normal finish: results screen, then save, then analytics with false, in contrast to the true
    /// passed by OnGameQuit.
    /// </summary>
    void OnGameEnd()
    {
        gameMode.DisplayEndScreen();
        gameMode.SaveLevelData();
        gameMode.EndGameAnalytics(false);
    }

    void OnGameQuit()
    {
        gameMode.EndGameAnalytics(true);
        gameMode.GoToMenu();
    }

    void OnEndAnimation()
    {
        gameMode.PlayEndAnimation();
    }

    void OnLeavingGame()
    {
        gameMode.GoToMenu();
    }

    void OnGamePause()
    {
        if (GameMode.OnPause != null)
            GameMode.OnPause();

        // disable inputs
        ContactInput.SetInputGroupState(eInputGroupType.Gameplay, false);

        // mute gameplay, voice over and music sound groups
        var soundGroups = SoundGroupDatabase.Instance.GetSoundGroups();
        foreach (var s in soundGroups)
        {
            // Sound groups other than these three keep playing while paused.
            if (s == SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Gameplay)
                || s == SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.VoiceOver)
                || s == SoundGroupDatabase.Instance.GetSoundGroup(gameMode.MusicPlayer.SongGroup.Mixer))
            {
                s.Mute();
            }
        }

        // enable pause overlay
        gameMode.PauseController.Activate();

        // pause
        originalTimeScale = Time.timeScale;
        // Example: if play was running at 0.5, that value is saved and resume sets 0.5 again, not
        // 1.
        Time.timeScale = 0.0f;

        // and pause timer
        timer.Stop();
    }

    void OnGameResume()
    {
        if (GameMode.OnResume != null)
            GameMode.OnResume();

        // enable inputs
        ContactInput.SetInputGroupState(eInputGroupType.Gameplay, true);

        // unmute gameplay, voice over and music sound groups
        var soundGroups = SoundGroupDatabase.Instance.GetSoundGroups();
        foreach (var s in soundGroups)
        {
            if (s == SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Gameplay)
                || s == SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.VoiceOver)
                || s == SoundGroupDatabase.Instance.GetSoundGroup(gameMode.MusicPlayer.SongGroup.Mixer))
            {
                s.Unmute();
            }
        }

        gameMode.PauseController.Deactivate();
        Time.timeScale = originalTimeScale;

        // Restarts the timer that OnGamePause stopped, but only when resuming into play, so the
        // countdown does not run it (see OnStartGame).
        if (stateMachine.CurrentState == eGameState.InProgress)
        {
            timer.Start();
        }
    }

    #endregion
}

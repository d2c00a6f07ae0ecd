/*
 * Runs one level session on an object that survives scene loads: it tracks which of the level's
 * scenes have loaded, then takes spawn points, music, end zones, HUD, cameras and parallax from
 * the loaded LevelInfo objects. A GameState state machine drives the session, and public methods
 * move it through the start, play, pause, end-animation, post-game and leaving states. Update
 * ticks the level timer and layers the music only while the state is InProgress. Pickups, enemy
 * deaths and other static events feed counters in LevelScoringData, which the end screen, emblem
 * scoring and SaveLevelData read. Initialize must run before any scene-load callback, because
 * those callbacks read gameState and the scene table that Initialize fills.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using System.Collections.Generic;

public class GameMode : MonoBehaviour
{
	protected const int DefaultLevelTime = 0;

	/// <summary>
	/// Static, like every event delegate below, so subscribers are shared by all GameMode instances
	/// and stay attached across scene loads until they are removed. Raised at the end of
	/// DisplayEndScreen, after the win or loss path has run.
	/// </summary>
	private static OnEventDelegate onDisplayEndScreen = null;
	public static OnEventDelegate OnDisplayEndScreen 
	{ 
		get { return onDisplayEndScreen; }
		set { onDisplayEndScreen = value; }
	}

	/// <summary>
	/// SaveLevelData passes collected coins divided by the first LevelInfo's coin total; for
	/// example, 15 of 20 coins gives 0.75. It is not raised when that total is zero.
	/// </summary>
	private static SingleArgDelegate<float> onCoinsCollectedPercentage = null;
	public static SingleArgDelegate<float> OnCoinsCollectedPercentage
	{
		get { return onCoinsCollectedPercentage; }
		set { onCoinsCollectedPercentage = value; }
	}

	/// <summary>
	/// SaveLevelData passes defeated enemies divided by the first LevelInfo's enemy total; for
	/// example, 3 of 12 gives 0.25. It is not raised when that total is zero.
	/// </summary>
	private static SingleArgDelegate<float> onEnemiesDefeatedPercentage = null;
	public static SingleArgDelegate<float> OnEnemiesDefeatedPercentage
	{
		get { return onEnemiesDefeatedPercentage; }
		set { onEnemiesDefeatedPercentage = value; }
	}

	/// <summary>
	/// Raised from SaveLevelData with the run's scoring data, before coins and emblems are written
	/// into the save.
	/// </summary>
	private static SingleArgDelegate<LevelScoringData> onLevelComplete = null;
	public static SingleArgDelegate<LevelScoringData> OnLevelComplete
	{
		get { return onLevelComplete; }
		set { onLevelComplete = value; }
	}

	/// <summary>
	/// Raised from SaveLevelData with the number of emblems this run earned that were not already
	/// stored for the selected character and level.
	/// </summary>
	private static SingleArgDelegate<int> onEmblemsAdded = null;
	public static SingleArgDelegate<int> OnEmblemsAdded
	{
		get { return onEmblemsAdded; }
		set { onEmblemsAdded = value; }
	}

	/// <summary>
	/// Raised only on a win, and only the first time the level's key is added to the save's
	/// completed-level table.
	/// </summary>
	private static OnEventDelegate onLevelFirstCompleted = null;
	public static OnEventDelegate OnLevelFirstCompleted
	{
		get { return onLevelFirstCompleted; }
		set { onLevelFirstCompleted = value; }
	}
	
	/// <summary>
	/// Raised by EndGame after the state machine has moved to LeavingScene.
	/// </summary>
	private static OnEventDelegate onLeavingScene = null;
	public static OnEventDelegate OnLeavingScene
	{
		get { return onLeavingScene; }
		set { onLeavingScene = value; }
	}

	/// <summary>
	/// This object subscribes to its own OnPause and OnGameFail to hide the intro text, and to
	/// OnResume to show it again; see OnEnable.
	/// </summary>
	private static OnEventDelegate onPause = null;
	public static OnEventDelegate OnPause
	{
		get { return onPause; }
		set { onPause = value; }
	}

	private static OnEventDelegate onResume = null;
	public static OnEventDelegate OnResume
	{
		get { return onResume; }
		set { onResume = value; }
	}

	/// <summary>
	/// Raised by OnFailure before the failure screen is requested.
	/// </summary>
	private static OnEventDelegate onGameFail = null;
	public static OnEventDelegate OnGameFail
	{
		get { return onGameFail; }
		set { onGameFail = value; }
	}

	/// <summary>
	/// Raised at the end of BeginGame, after the countdown animation has started.
	/// </summary>
	private static OnEventDelegate onGameBegin = null;
	public static OnEventDelegate OnGameBegin
	{
		get { return onGameBegin; }
		set { onGameBegin = value; }
	}

	/// <summary>
	/// Raised after SpawnPlayers has spawned one pawn per player state at the first spawn node.
	/// </summary>
	private static OnEventDelegate onPlayersSpawned;
	public static OnEventDelegate OnPlayersSpawned
	{
		get { return onPlayersSpawned; }
		set { onPlayersSpawned = value; }
	}

    /// <summary>
    /// Created in Initialize. Most methods, including Update and the scene-load handler, read it
    /// without a null check, so Initialize has to run first.
    /// </summary>
    protected GameState gameState = null;
    public GameState GameState
    {
        get { return gameState; }
    }

    /// <summary>
    /// Level data from the loaded scenes. LoadLevelInfoData logs an error when the list is empty.
    /// Many methods use the first entry as the level's main settings for timer warnings,
    /// animations, cutscenes and coin and enemy totals.
    /// </summary>
    private List<LevelInfo> levelInfos = new List<LevelInfo>();
    public List<LevelInfo> LevelInfos
    {
        get { return levelInfos; }
    }

    /// <summary>
    /// Filled by RetrieveSpawnLocations from every LevelInfo. Spawning and the spawn-complete
    /// subscription use only its first entry.
    /// </summary>
    private List<SpawnNode> playerSpawnPoints = new List<SpawnNode>();
    public List<SpawnNode> PlayerSpawnPoints
    {
        get { return playerSpawnPoints; }
    }

    /// <summary>
    /// Holds the first non-null music player found among the LevelInfos.
    /// </summary>
    private SongPlayer musicPlayer = null;
    public SongPlayer MusicPlayer
    {
        get { return musicPlayer; }
    }

    protected Camera mainCamera = null;
    public Camera MainCamera
    {
        get { return mainCamera; }
    }

    protected Camera parallaxCamera = null;
    public Camera ParallaxCamera
    {
        get { return parallaxCamera; }
    }

    protected PlayerHUD mainHUD = null;
    public PlayerHUD MainHUD
    {
        get { return mainHUD; }
    }

	protected PauseMenuController pauseController = null;
	public PauseMenuController PauseController
	{
		get { return pauseController; }
	}

    /// <summary>
    /// Plays the countdown, end and lose clips by name, so each clip must be present on this
    /// Animation component.
    /// </summary>
    [Header("GameMode Properties")]
    [SerializeField]
    protected Animation animationPlayer = null;

    private List<GameObject> poolableObjects = new List<GameObject>();
    public List<GameObject> PoolableObjects
    {
        get { return poolableObjects; }
    }

    /// <summary>
    /// One instance for the session. BeginGame resets it, pickups and enemy deaths increment it,
    /// and the end-screen and save steps read it.
    /// </summary>
    private LevelScoringData levelScoringData = new LevelScoringData();
    public LevelScoringData LevelScoring
    {
        get { return levelScoringData; }
    }

    protected LevelGameDatabaseEntry levelEntry = null;
    public LevelGameDatabaseEntry LevelEntry
    {
        get { return levelEntry; }
    }

    /// <summary>
    /// Set true in OnTimerCompleted. It chooses loss over win in DisplayEndScreen,
    /// PlayEndAnimation, SaveLevelData and EndGameAnalytics.
    /// </summary>
    protected bool timerEnded = false;
    public bool TimerEnded
    {
        get { return timerEnded; }
    }

    [SerializeField]
    protected SongPlayer successSongPlayer = null;
    public SongPlayer SuccessSongPlayer
    {
        get { return successSongPlayer; }
    }

    [SerializeField]
    protected AudioClip successFanfare = null;

    [SerializeField]
    protected AudioClip failureFanfare = null;

    [SerializeField]
    protected AudioMixerGroup failureMixer = null;

    [SerializeField]
    protected Text introText = null;

    /// <summary>
    /// Half-width, in world units, of the horizontal window around the main camera inside which
    /// tile chunks stay active; see CullChunks.
    /// </summary>
    [SerializeField]
    private float tilechunkCullDistance = 10;

    [SerializeField]
    private bool cullTileChunks = true;
    public bool CullTileChunks
    {
        get { return cullTileChunks; }
        set { cullTileChunks = value; }
    }

    /// <summary>
    /// Indexed in parallel with the first LevelInfo's CutsceneAnimations by PlayCutscene.
    /// </summary>
    [SerializeField]
    protected Cutscene[] cutscenes = null;

    [SerializeField]
    protected SoundPlayer soundPlayer = null;

    /// <summary>
    /// Makes the running-out-of-time sound play only once. Nothing in this class sets it back to
    /// false.
    /// </summary>
    protected bool playedRunningOutOfTimeSound = false;

    /// <summary>
    /// The state to return to on resume. It is captured only when pausing from a state that is not
    /// Paused.
    /// </summary>
    protected eGameState previousGameState;

    /// <summary>
    /// Maps each scene the level needs to whether it has loaded. The eScene keys must equal the
    /// scenes' build indices, because OnSceneLoaded looks them up by build index.
    /// </summary>
    private Dictionary<eScene, bool> sceneLoadDictionary = new Dictionary<eScene, bool>();

    /// <summary>
    /// Keeps LoadLevelInfoData from running more than once, since two different events run the
    /// readiness check.
    /// </summary>
    private bool levelInfoDataLoaded = false;

    /// <summary>
    /// Keeps this object alive across the level's scene loads, which is why the scene-load and
    /// level-manager events still reach it.
    /// </summary>
    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// An app pause moves the game to Paused. Resuming is left to ResumeGame; returning to the app
    /// does not resume.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            PauseGame();
        }
    }

    /// <summary>
    /// Losing focus pauses the same way. Regaining focus does nothing here.
    /// </summary>
    void OnApplicationFocus(bool isFocused)
    {
        if (!isFocused)
        {
            PauseGame();
        }
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable. Keeping the two lists in step
    /// stops a disabled object from still receiving these static events.
    /// </summary>
    void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        LevelManager.OnLevelLoadingComplete += OnSceneLoadedLevelManager;
        LevelManager.OnLoadingPoolsComplete += OnLoadingPoolsComplete;
        CharacterPawn.OnEnemyDiedEvent += EnemyDied;
        CoinPickup.OnCoinPickupEvent += OnCoinPickup;
        PowerupPickup.OnPowerupPickup += OnPowerupPickup;
        TimerPickup.OnTimerPickup += OnTimerPickup;
        TimePortal.OnPlayerLock += PlayExitAnimation;
        RevisedBossNode.OnDeathEvent += PlayExitAnimation;
        OnPause += PlayExitAnimation;
        OnResume += PlayEntryAnimation;
        OnGameFail += PlayExitAnimation;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        LevelManager.OnLevelLoadingComplete -= OnSceneLoadedLevelManager;
        LevelManager.OnLoadingPoolsComplete -= OnLoadingPoolsComplete;
        CharacterPawn.OnEnemyDiedEvent -= EnemyDied;
        CoinPickup.OnCoinPickupEvent -= OnCoinPickup;
        PowerupPickup.OnPowerupPickup -= OnPowerupPickup;
        TimerPickup.OnTimerPickup -= OnTimerPickup;
        TimePortal.OnPlayerLock -= PlayExitAnimation;
        RevisedBossNode.OnDeathEvent -= PlayExitAnimation;
        OnPause -= PlayExitAnimation;
        OnResume -= PlayEntryAnimation;
        OnGameFail -= PlayExitAnimation;
    }

    /// <summary>
    /// Pauses on every frame the app lacks focus. PauseGame ignores repeat calls, so the saved
    /// previous state is kept.
    /// </summary>
    protected virtual void Update()
    {
        if (!Application.isFocused)
        {
            PauseGame();
        }

        //handle timer time
        if (gameState.Timer != null && this.GameState.StateMachine.CurrentState == eGameState.InProgress)
        {
            // The timer advances only while InProgress, so the pause, countdown and end states
            // freeze the time left.
            gameState.Timer.Tick(Time.deltaTime);

            // Warns once when the time left drops below the first LevelInfo's threshold, if that
            // level turns the warning on. The tutorial level uses its own sound.
            if(!playedRunningOutOfTimeSound && LevelInfos[0].PlayTimeLeftWarning && gameState.Timer.TimeLeft < LevelInfos[0].TimeToWarnPlayer)
            {
                if(GameManager.SelectedLevel == eGameDatabaseLevels.level_tutorial)
                {
                    soundPlayer.Play(eSoundTypes.TutorialTimeRunningOut);
                }
                else
                {
                    soundPlayer.Play(eSoundTypes.TimeRunningOut);
                }

                playedRunningOutOfTimeSound = true;
            }
        }

        // Music layers are added as time runs down, but only while music is playing during
        // InProgress.
        if (LevelInfos.Count > 0 && MusicPlayer != null && MusicPlayer.IsPlaying() && this.GameState.StateMachine.CurrentState == eGameState.InProgress)
        {
                TimeBasedLayer[] Layers = this.MusicPlayer.SongGroup.timeBasedLayers;
                foreach (TimeBasedLayer layers in Layers)
                {
                    // This is the fraction of time still left, not of time used. With an initial
                    // time of 120 and 30 left it is 0.25, so a layer whose timeToPlay is 0.5
                    // starts and a layer at 0.2 waits. Layers already playing are not restarted.
                    float levelTimeFinished = gameState.Timer.TimeLeft / (gameState.Timer.InitialTime);

                    if (levelTimeFinished < layers.timeToPlay && !MusicPlayer.IsPlaying(layers.layerToPlay))
                    {
                        MusicPlayer.PlaySingle(layers.layerToPlay);
                    }
                }
        }

        // Runs every frame, whatever the game state.
        CullChunks();
    }

	/// <summary>
	/// Builds the scene readiness table from the primary scene plus each auxiliary scene name
	/// parsed as an eScene, all starting as not loaded. Dictionary.Add throws on a repeated scene,
	/// and Enum.Parse throws on a name that is not an eScene value. It then creates the GameState
	/// and requests the pause screen from the factory.
	/// </summary>
	public void Initialize(LevelGameDatabaseEntry levelDatabaseEntry)
	{
        sceneLoadDictionary.Add(levelDatabaseEntry.PrimaryScene, false);
        foreach (string sceneName in levelDatabaseEntry.AuxiliaryScenes)
        {
            sceneLoadDictionary.Add((eScene)System.Enum.Parse(typeof(eScene), sceneName), false);
        }

        gameState = new GameState(this);

        pauseController = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.PauseScreen, true).GetComponent<PauseMenuController>();

		levelEntry = levelDatabaseEntry;
	}

    /// <summary>
    /// Marks the run as lost on time and moves to the end animation. timerEnded then steers the
    /// later end steps to the loss path.
    /// </summary>
    public virtual void OnTimerCompleted()
    {
        timerEnded = true;
        gameState.StateMachine.Advance(eGameState.EndAnimation);
    }

    /// <summary>
    /// Creates one PlayerController per player info and binds it to the cameras and HUD made in
    /// LoadLevelInfoData, so the level data must be loaded first. SetupGameTimer runs once per
    /// player, and each run adds the character's seconds again.
    /// </summary>
    public virtual void InitializePlayers()
    {
        for (int i = 0; i < GameManager.PlayerInfos.Count; ++i)
        {
            GameObject controllerGameObj = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.PlayerController, true);
            PlayerController controller = controllerGameObj.GetComponent<PlayerController>();
            if (controller == null)
            {
                Debug.LogError("Critical error: GameMode tried loading PlayerController prefab that had no PlayerController script attached.");
            }

            controller.Initialize(GameManager.PlayerInfos[i], mainCamera, parallaxCamera, mainHUD);

            SetupGameTimer(GameManager.PlayerInfos[i]);
            gameState.AddPlayer(controller);

        }
    }

    /// <summary>
    /// Every player state spawns at the first spawn point, because the inner loop only ever takes
    /// index 0. The pawn type is overridden for the two handled character values and otherwise left
    /// as set on the node.
    /// </summary>
    public virtual void SpawnPlayers()
    {
        for (int i = 0; i < gameState.PlayerStates.Count; ++i)
        {
            SpawnNode node = null;

            for (int n = 0; n < playerSpawnPoints.Count; ++n)
            {
                node = playerSpawnPoints[n];
                break;
            }

            eGameDatabaseCharacters selectedCharacter = GameManager.SelectedCharacter;
            if (selectedCharacter == eGameDatabaseCharacters.character_captainman)
            {
                node.SpawnType = eFactoryObjects.CaptainManPawn;
            }
            else if (selectedCharacter == eGameDatabaseCharacters.character_kiddanger)
            {
                node.SpawnType = eFactoryObjects.KidDangerPawn;
            }

            node.Spawn(false);
        }

        if(onPlayersSpawned != null)
        {
            onPlayersSpawned();
        }
    }

    /// <summary>
    /// Resets scoring before play, restarts the music from its song group and starts the first
    /// LevelInfo's countdown animation.
    /// </summary>
    public void BeginGame()
    {
        BeginParallax();
        LevelScoring.Reset();
        MusicPlayer.Initialize(MusicPlayer.SongGroup);
        MusicPlayer.Play();
        animationPlayer.Play(LevelInfos[0].LevelAnimations.CountdownAnimation.name);

        if (onGameBegin != null)
        {
            onGameBegin();
        }
    }

    /// <summary>
    /// Turns gameplay input back on. OnSceneLoaded switches it off on each scene load.
    /// </summary>
    public void ActivatePlayers()
    {
        for (int i = 0; i < gameState.PlayerStates.Count; ++i)
        {
            gameState.PlayerStates[i].PlayerController.Activate();
        }

        ContactInput.SetInputGroupState(eInputGroupType.Gameplay, true);
    }

    public void DeactivatePlayers()
    {
        for (int i = 0; i < gameState.PlayerStates.Count; ++i)
        {
            gameState.PlayerStates[i].PlayerController.Deactivate();
        }
    }

    /// <summary>
    /// Unpossesses the pawn of each controller in the active list. The controllers themselves stay
    /// in the list.
    /// </summary>
    public void DeactivateEnemies()
    {
        for (int i = 0; i < EnemyController.ActiveEnemyControllers.Count; ++i)
        {
            EnemyController.ActiveEnemyControllers[i].UnpossessPawn();
        }
    }

    public void EndGame()
    {
        gameState.StateMachine.Advance(eGameState.LeavingScene);

        if (OnLeavingScene != null)
        {
            OnLeavingScene();
        }
    }

    /// <summary>
    /// Stores the time left as the time score and silences only the gameplay sound group. It then
    /// takes the loss path when the timer ran out and the win path otherwise. On loss, the failure
    /// fanfare becomes the music's end stinger on the failure mixer before the music stops; on win,
    /// the success song starts. End-screen subscribers are called last.
    /// </summary>
    public virtual void DisplayEndScreen()
    {
        LevelScoring.Time = this.GameState.Timer.TimeLeft;//time left considered a score for this game.

        // Turn off the gameplay sounds before calling the End Screen sounds
        SoundGroup[] soundGroups = SoundGroupDatabase.Instance.GetSoundGroups();
        foreach(SoundGroup soundGroup in soundGroups)
        {
            if (soundGroup == SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Gameplay))
            {
                soundGroup.StopAll();
                soundGroup.Mute();
            }
        }

        if (timerEnded)
        {
            LevelScoring.WinState = eGameWinState.Loss;
            OnFailure();
            MusicPlayer.EndStinger = failureFanfare;
            MusicPlayer.StingerPlayer.SetMixerGroup(failureMixer);
            MusicPlayer.Stop();
            PlayFailureSound();
        }
        else  // Win
        {
            LevelScoring.WinState = eGameWinState.Win;
            OnSuccess();
            MusicPlayer.Stop();
            successSongPlayer.Play();
            PlaySuccessSound();
        }



        if (onDisplayEndScreen != null)
        {
            onDisplayEndScreen();
        }
    }

    /// <summary>
    /// The tutorial plays its voice line through this object's sound player. Other levels play it
    /// through the first player's pawn, so that pawn must exist.
    /// </summary>
    protected virtual void PlaySuccessSound()
    {
        if(GameManager.SelectedLevel == eGameDatabaseLevels.level_tutorial)
        {
            soundPlayer.Play(eSoundTypes.TutorialSuccessVO);
        }
        else
        {
            this.GameState.PlayerStates[0].PlayerController.Pawn.SoundEffects.Play(eSoundTypes.SuccessVO);
        }
    }

    protected virtual void PlayFailureSound()
    {
        this.GameState.PlayerStates[0].PlayerController.Pawn.SoundEffects.Play(eSoundTypes.FailureVO);
    }

    /// <summary>
    /// Only removes the end-zone and spawn handlers and clears the object pools.
    /// </summary>
    public void GoToMenu()
    {
        UnloadLevelInfoData();
    }

    /// <summary>
    /// Records the current state, then moves to Paused. A second call while already paused does
    /// nothing, so the recorded state stays the one to return to.
    /// </summary>
    public void PauseGame()
    {
        if (gameState.StateMachine.CurrentState != eGameState.Paused)
        {
            previousGameState = gameState.StateMachine.CurrentState;
            gameState.StateMachine.Advance(eGameState.Paused);
        }
    }

    /// <summary>
    /// Returns to the state held before the pause. It does nothing unless the state is currently
    /// Paused.
    /// </summary>
    public void ResumeGame()
    {
        if (gameState.StateMachine.CurrentState == eGameState.Paused)
        {
            this.gameState.StateMachine.Advance(previousGameState);
        }
    }

    /// <summary>
    /// Restores normal time scale, then picks the lose clip if the timer ran out and the end clip
    /// otherwise. When the level has a clip, the music stops and the clip plays; when it has none,
    /// the state goes straight to WaitingPostGame. Players and enemies are deactivated in both
    /// cases.
    /// </summary>
    public void PlayEndAnimation()
    {
        Time.timeScale = 1.0f;

        AnimationClip endAnimation = null;

        if (timerEnded)
        {
            endAnimation = levelInfos[0].LevelAnimations.LoseAnimation;
        }
        else
        {
            endAnimation = levelInfos[0].LevelAnimations.EndAnimation;
        }

        if (endAnimation == null)
        {
            gameState.StateMachine.Advance(eGameState.WaitingPostGame);
        }
        else
        {
            MusicPlayer.Stop();

            animationPlayer.Play(endAnimation.name);
        }

        DeactivatePlayers();
        DeactivateEnemies();
    }

    /// <summary>
    /// Reads the cutscene settings at the same index in the first LevelInfo. The bool passed to
    /// Play ends up equal to jumpToEnd. The cutscene name is parsed as an eFactoryObjects value
    /// only when jumpToEnd is false, and the parse throws if the name does not match.
    /// </summary>
    public void PlayCutscene(int cutsceneIndex)
    {
        bool skipAnimation = false;
        eFactoryObjects objectToPlay = eFactoryObjects.AchievementEntry; //this is a dummy should never be anything but overwritten
        if(!levelInfos[0].CutsceneAnimations[cutsceneIndex].jumpToEnd)
        {
            skipAnimation = true;
            objectToPlay = (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), levelInfos[0].CutsceneAnimations[cutsceneIndex].cutsceneAnimation);
        }
        cutscenes[cutsceneIndex].Play(objectToPlay, !skipAnimation);
    }

    public void GoToWaitingToStartGame()
    {
        this.GameState.StateMachine.Advance(eGameState.WaitingToStartGame);
    }

    public void GoToWaitingToPostGame()
    {
        this.GameState.StateMachine.Advance(eGameState.WaitingPostGame);
    }

    /// <summary>
    /// The argument is a localization key, looked up in the LocalizationSheet sheet.
    /// </summary>
    public void ChangeText(string text)
    {
        introText.text = Localization.GetTranslation(text, "LocalizationSheet");
    }

    public void PlayTutorialReady()
    {
        soundPlayer.Play(eSoundTypes.ReadyVO);
    }

    public void PlayTutorialSet()
    {
        soundPlayer.Play(eSoundTypes.SetVO);
    }

    public void PlayTutorialGo()
    {
        soundPlayer.Play(eSoundTypes.GoVO);
    }

    public void SetGameInProgress()
    {
        this.GameState.StateMachine.Advance(eGameState.InProgress);
    }

    /// <summary>
    /// Subscribed in OnEnable to pause, game fail, portal lock and boss death. It only hides the
    /// intro text.
    /// </summary>
    void PlayExitAnimation()
    {
        introText.gameObject.SetActive(false);
    }

    void PlayEntryAnimation()
    {
        introText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Finds only active children, because GetComponentsInChildren is called without
    /// includeInactive.
    /// </summary>
    public void EnableAllButtons()
    {
        CanvasGroup[] canvasGroups = GetComponentsInChildren<CanvasGroup>();
        foreach (CanvasGroup cg in canvasGroups)
        {
            cg.blocksRaycasts = true;
        }
    }

    /// <summary>
    /// Turns each non-null chunk renderer object back on. With CullTileChunks on, the next
    /// CullChunks pass can switch them off again.
    /// </summary>
    protected void EnableAllTileChunks()
    {
        for (int n = 0; n < LevelInfos.Count; ++n)
        {
            for (int t = 0; t < LevelInfos[n].TilemapChunkRenderers.Count; ++t)
            {
                if (LevelInfos[n].TilemapChunkRenderers[t] != null)
                {
                    LevelInfos[n].TilemapChunkRenderers[t].gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Called once through CheckConditionForLoadingLevel, after every tracked scene has loaded. The
    /// order matters: spawn points must be collected before the spawn handler is attached to the
    /// first one, and the cameras must exist before parallax is set up with the parallax camera.
    /// </summary>
    protected virtual void LoadLevelInfoData()
    {
        if (levelInfos.Count <= 0)
        {
            Debug.LogError("Error: GameMode was launched and no loaded scene contained a LevelInfo.");
        }

        RetrieveSpawnLocations();																// Query for SpawnNodes in loaded scene
        RetrieveSongPlayers();																	// Setup music player
        RegisterToEndZones();																	// Add Event delegate for OnReachesEndZone
        RegisterToPlayerSpawn();																// Add Event delegate for SpawnComplete
        SetupHUD();																				// Create HUD
        SetupCamera();																			// Create camera
        SetupParallax(parallaxCamera);															// Setup parallax using created camera
    }

    /// <summary>
    /// Removes the handlers added in LoadLevelInfoData, then clears the object pools.
    /// </summary>
    protected virtual void UnloadLevelInfoData()
    {
        DeregisterToEndZones();																	// Remove Event delegate for OnReachesEndZone
        DeregisterToPlayerSpawn();																// Remove Event delegate for SpawnComplete

        FactoryDatabase.Instance.ClearObjectPools();
    }

    /// <summary>
    /// Records the level as beaten in the main player's profile before moving to the end animation.
    /// The level entry ID must be an eGameDatabaseLevels name, or Enum.Parse throws.
    /// </summary>
    protected virtual void OnPlayerReachedEndZone()
    {
        GameDatabase.Instance.SetLevelFlag(GameManager.GetMainPlayer().GetPlayerProfile(), (eGameDatabaseLevels)System.Enum.Parse(typeof(eGameDatabaseLevels), levelEntry.ID), eUnlockFlag.LevelBeaten);

        gameState.StateMachine.Advance(eGameState.EndAnimation);
    }

    /// <summary>
    /// Raises OnGameFail first, which also hides the intro text through the subscription in
    /// OnEnable, then requests and animates the failure screen.
    /// </summary>
    protected virtual void OnFailure()
    {
        if (onGameFail != null)
        {
            onGameFail();
        }

        GameObject endScreenObj = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.FailureScreen, true);
        FailureMenuController machine = endScreenObj.GetComponent<FailureMenuController>();
        machine.StartAnimation();
    }

    /// <summary>
    /// Gives the success screen this run's scoring data and the level's scoring criteria.
    /// </summary>
    protected virtual void OnSuccess()
    {
        GameObject endScreenObj = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.SuccessScreen, true);
        SuccessMenuController machine = endScreenObj.GetComponent<SuccessMenuController>();

        LevelScoringData newScore = LevelScoring;
        machine.ProvideScoringData(newScore, levelEntry.ScoringCriteria);

        SaveData data = GameManager.GetMainPlayer().GetPlayerProfile().GetData();
        // The emblem entry for this character and level is created if absent before its flags are
        // read. The success screen therefore receives the flags as they were before this run.
        data.LevelEmblems.AddIfNotPresent(GameManager.SelectedCharacter, new EmblemFlags());
        data.LevelEmblems[GameManager.SelectedCharacter].InitializeKey(LevelEntry.ID);
        machine.ProvidePreviousState(data.LevelEmblems[GameManager.SelectedCharacter].ToBoolArray(LevelEntry.ID));
        machine.StartAnimation();

        // The earned emblems are worked out after the screen has the previous flags. They are
        // stored in LevelScoring, where SaveLevelData reads them and writes them to the save.
        bool[] earnedEmblems = levelEntry.ScoringCriteria.ScoreLevelData(newScore);

        this.LevelScoring.Emblems = earnedEmblems;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        Debug.Log("Game Mode scene loaded: " + scene.name);
        // Scenes are only counted while in the EnteringScene state. Loads at any other time still
        // disable gameplay input below.
        if (gameState.StateMachine.CurrentState == eGameState.EnteringScene)
        {
            // The scene's build index is cast to eScene. Scenes not in the table are ignored but
            // still run the readiness check.
            if (sceneLoadDictionary.ContainsKey((eScene)scene.buildIndex))
            {
                sceneLoadDictionary[(eScene)scene.buildIndex] = true;
            }
            CheckConditionForLoadingLevel();
        }

        // Gameplay input stays off until ActivatePlayers turns it back on.
        ContactInput.SetInputGroupState(eInputGroupType.Gameplay, false);
    }

    private void OnSceneLoadedLevelManager()
    {
        // The same readiness check also runs when the level manager finishes loading, not only on
        // each scene load; the level data is still set up only once.
        CheckConditionForLoadingLevel();
    }

    /// <summary>
    /// When pool loading finishes, the game moves into its start animation.
    /// </summary>
    private void OnLoadingPoolsComplete()
    {
        gameState.StateMachine.Advance(eGameState.StartAnimation);
    }

    /// <summary>
    /// The level is ready only when every tracked scene is marked loaded, and an empty table counts
    /// as ready. For example, if the primary scene has loaded but one auxiliary scene has not,
    /// nothing happens until that scene's load sets its entry true.
    /// </summary>
    private void CheckConditionForLoadingLevel()
    {
        bool isReady = true;

        foreach(eScene scene in sceneLoadDictionary.Keys)
        {
            if(!sceneLoadDictionary[scene])
            {
                isReady = false;
            }
        }

        if (isReady && !levelInfoDataLoaded)
        {
            levelInfoDataLoaded = true;
            LoadLevelInfoData();
        }
    }

    private void SetupHUD()
    {
        GameObject hudObj = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.HUD, true);
        mainHUD = hudObj.GetComponent<PlayerHUD>();
    }

    private void SetupCamera()
    {
        GameObject cameraObj = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.Camera, true);
        mainCamera = cameraObj.GetComponent<Camera>();

        GameObject parallaxCameraObj = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.Parallax_Camera, true);
        parallaxCamera = parallaxCameraObj.GetComponent<Camera>();

    }

    /// <summary>
    /// For each LevelInfo, the first timer entry that matches the selected character adds its
    /// seconds to the timer and sets InitialTime. Across several LevelInfos the added time sums
    /// while InitialTime keeps the last match: entries of 60 and 30 add 90 and leave InitialTime at
    /// 30.
    /// </summary>
    private void SetupGameTimer(PlayerInfo playerInfo)
    {
        for (int i = 0; i < levelInfos.Count; i++)
        {
            if (levelInfos[i].CharacterTimers.Count > 0)
            {
                for (int j = 0; j < levelInfos[i].CharacterTimers.Count; j++)
                {
                    if (GameManager.SelectedCharacter == levelInfos[i].CharacterTimers[j].Character)
                    {
                        gameState.Timer.AddTime(levelInfos[i].CharacterTimers[j].Seconds);
                        gameState.Timer.InitialTime = levelInfos[i].CharacterTimers[j].Seconds;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Points each parallax helper at the given camera. BeginParallax starts them later.
    /// </summary>
    private void SetupParallax(Camera playerCamera)
    {
        for (int n = 0; n < levelInfos.Count; ++n)
        {
            for (int p = 0; p < levelInfos[n].ParallaxHelpers.Count; ++p)
            {
                levelInfos[n].ParallaxHelpers[p].SetupCamera(playerCamera);
            }
        }
    }

    private void BeginParallax()
    {
        for (int n = 0; n < levelInfos.Count; ++n)
        {
            for (int p = 0; p < levelInfos[n].ParallaxHelpers.Count; ++p)
            {
                levelInfos[n].ParallaxHelpers[p].BeginParallax();
            }
        }
    }

    private void RetrieveSpawnLocations()
    {
        for (int li = 0; li < levelInfos.Count; ++li)
        {
            for (int sn = 0; sn < levelInfos[li].PlayerSpawnPoints.Count; ++sn)
            {
                playerSpawnPoints.Add(levelInfos[li].PlayerSpawnPoints[sn]);
            }
        }
    }

    private void RetrieveSongPlayers()
    {
        for (int li = 0; li < levelInfos.Count; ++li)
        {
            if (levelInfos[li].MusicPlayer != null)
            {
                musicPlayer = levelInfos[li].MusicPlayer;
                break;
            }
        }
    }

    /// <summary>
    /// Empty end-zone slots are skipped. Reaching any zone calls OnPlayerReachedEndZone.
    /// </summary>
    private void RegisterToEndZones()
    {
        for (int li = 0; li < levelInfos.Count; ++li)
        {
            for (int ez = 0; ez < levelInfos[li].LevelEndZones.Count; ++ez)
            {
                if (levelInfos[li].LevelEndZones[ez] != null)
                {
                    levelInfos[li].LevelEndZones[ez].OnPlayerReachesEndZone += OnPlayerReachedEndZone;
                }
            }
        }
    }

    private void DeregisterToEndZones()
    {
        for (int li = 0; li < levelInfos.Count; ++li)
        {
            // Empty slots were skipped in RegisterToEndZones, so they are skipped here too.
            for (int ez = 0; ez < levelInfos[li].LevelEndZones.Count; ++ez)
            {
                if (levelInfos[li].LevelEndZones[ez] != null)
                {
                    levelInfos[li].LevelEndZones[ez].OnPlayerReachesEndZone -= OnPlayerReachedEndZone;
                }
            }
        }
    }

    /// <summary>
    /// Attaches only to the first spawn node, matching SpawnPlayers, which spawns every player
    /// there.
    /// </summary>
    private void RegisterToPlayerSpawn()
    {
        SpawnNode node = null;
        for (int n = 0; n < playerSpawnPoints.Count; ++n)
        {
            node = playerSpawnPoints[n];
            break;
        }

        node.OnSpawnComplete += OnPlayerSpawnComplete;
    }

    private void DeregisterToPlayerSpawn()
    {
        SpawnNode node = null;
        for (int n = 0; n < playerSpawnPoints.Count; ++n)
        {
            node = playerSpawnPoints[n];
            break;
        }
        node.OnSpawnComplete -= OnPlayerSpawnComplete;
    }

    /// <summary>
    /// Every player state possesses the same spawned pawn, so with more than one player they share
    /// it.
    /// </summary>
    private void OnPlayerSpawnComplete(GameObject spawnedObject, SpawnNode node)
    {
        for(int i = 0; i < gameState.PlayerStates.Count; ++i)
        {

            CharacterPawn spawnPawn = spawnedObject.GetComponent<CharacterPawn>();
            if (spawnPawn == null)
            {
                Debug.LogError("Critical error: GameMode tried loading Pawn prefab that had no Pawn script attached.");
            }

            gameState.PlayerStates[i].PlayerController.PossessPawn(spawnPawn);
        }
    }

    /// <summary>
    /// Reports the coin and enemy ratios and the scoring data to listeners and adds this run's
    /// coins to the profile total. It then merges emblems and first completion into the save,
    /// clears powerups and saves the profile.
    /// </summary>
    public void SaveLevelData()
    {
        SaveData data = GameManager.PlayerInfos[0].GetPlayerProfile().GetData();

        if(OnCoinsCollectedPercentage != null && LevelInfos[0].CoinCount > 0)
        {
            OnCoinsCollectedPercentage((float)LevelScoring.CollectedCoinCount / (float)LevelInfos[0].CoinCount);
        }

        if(OnEnemiesDefeatedPercentage != null && LevelInfos[0].EnemyCount > 0)
        {
            OnEnemiesDefeatedPercentage((float)LevelScoring.DefeatedEnemiesCount / (float)LevelInfos[0].EnemyCount);
        }

        if(OnLevelComplete != null)
        {
            OnLevelComplete(LevelScoring);
        }

        data.CoinsCollected += LevelScoring.CollectedCoinCount;

        string levelClearKey = levelEntry.ID;

        // Makes sure the character's flag set and the level key exist before the emblem flags are
        // read below.
        data.LevelEmblems.AddIfNotPresent(GameManager.SelectedCharacter, new EmblemFlags());
        data.LevelEmblems[GameManager.SelectedCharacter].InitializeKey(levelClearKey); // created the key
        // Emblems is set by OnSuccess; index 0 is enemies, 1 is coins and 2 is time. Each earned
        // emblem adds to EmblemCount, while NewEmblemCount and the analytics event count only
        // flags not already stored. For example, earned true, false, true with only the enemy flag
        // already stored gives an EmblemCount of 2 and a NewEmblemCount of 1.
        if (LevelScoring.Emblems != null)
        {
            if (LevelScoring.Emblems[0])
            {
                if (!data.LevelEmblems[GameManager.SelectedCharacter].enemyEmblems[levelClearKey])
                {
                    LevelScoring.NewEmblemCount++;
                    Dictionary<string, string> ADBMobileMetadata = new Dictionary<string, string>();
                    ADBMobileMetadata.Add("viahenrydangerwarp.emblemName", "Enemies Defeated Emblem");
                    ADBMobileMetadata.Add("viahenrydangerwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
                    ADBMobileMetadata.Add("viahenrydangerwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
                    ADBMobile.TrackState("Emblem Earned", ADBMobileMetadata);
                }
                LevelScoring.EmblemCount++;
                data.LevelEmblems[GameManager.SelectedCharacter].enemyEmblems[levelClearKey] = true;
            }

            if (LevelScoring.Emblems[1])
            {
                if (!data.LevelEmblems[GameManager.SelectedCharacter].coinEmblems[levelClearKey])
                {
                    LevelScoring.NewEmblemCount++;
                    Dictionary<string, string> ADBMobileMetadata = new Dictionary<string, string>();
                    ADBMobileMetadata.Add("viahenrydangerwarp.emblemName", "Coins Collected Emblem");
                    ADBMobileMetadata.Add("viahenrydangerwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
                    ADBMobileMetadata.Add("viahenrydangerwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
                    ADBMobile.TrackState("Emblem Earned", ADBMobileMetadata);
                }
                LevelScoring.EmblemCount++;
                data.LevelEmblems[GameManager.SelectedCharacter].coinEmblems[levelClearKey] = true;
            }

            if (LevelScoring.Emblems[2])
            {
                if (!data.LevelEmblems[GameManager.SelectedCharacter].timeEmblems[levelClearKey])
                {
                    LevelScoring.NewEmblemCount++;
                    Dictionary<string, string> ADBMobileMetadata = new Dictionary<string, string>();
                    ADBMobileMetadata.Add("viahenrydangerwarp.emblemName", "Time Challenge Emblem");
                    ADBMobileMetadata.Add("viahenrydangerwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
                    ADBMobileMetadata.Add("viahenrydangerwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
                    ADBMobile.TrackState("Emblem Earned", ADBMobileMetadata);
                }
                LevelScoring.EmblemCount++;
                data.LevelEmblems[GameManager.SelectedCharacter].timeEmblems[levelClearKey] = true;
            }
        }

        if(OnEmblemsAdded != null)
        {
            OnEmblemsAdded(LevelScoring.NewEmblemCount);
        }

        // Completion is recorded only for a win and only the first time; the entry ends up true.
        if (!timerEnded)
        {
            if (!data.LevelCompleted.ContainsKey(levelClearKey))
            {
                data.LevelCompleted.Add(levelClearKey, false);
                data.LevelCompleted[levelClearKey] = true;

                if(OnLevelFirstCompleted != null)
                {
                    OnLevelFirstCompleted();
                }
            }
        }

        // Powerups are cleared before the save, so the saved profile reflects the cleared state.
        GameManager.GetMainPlayer().ClearAllPowerups();
        GameManager.GetMainPlayer().SaveProfile();
    }

    /// <summary>
    /// This handler and the three below count events into LevelScoring for the current run.
    /// BeginGame resets the counts.
    /// </summary>
    void EnemyDied()
    {
        LevelScoring.DefeatedEnemiesCount++;
    }

    void OnCoinPickup(CoinPickup coin)
    {
        LevelScoring.CollectedCoinCount++;
    }

    void OnPowerupPickup(PowerupPickup powerupPickup)
    {
        LevelScoring.PowerupsCollected++;
    }

    void OnTimerPickup(TimerPickup timerPickup)
    {
        LevelScoring.TimersCollected++;
    }

    /// <summary>
    /// Keeps a chunk active when its renderers reach into the window of camera x plus or minus
    /// tilechunkCullDistance. For example, with the camera at 50 and a distance of 10 the window is
    /// 40 to 60: a chunk spanning 55 to 70 stays on, and a chunk starting at 65 is switched off.
    /// </summary>
    void CullChunks()
    {
        if (mainCamera != null && CullTileChunks)
        {
            Vector3 camPos = mainCamera.transform.position;
            float xLeft = camPos.x - tilechunkCullDistance;
            float xRight = camPos.x + tilechunkCullDistance;

            for (int i = 0; i < LevelInfos.Count; ++i)
            {
                if (LevelInfos[i].tileChunkData != null)
                {
                    for (int j = 0; j < LevelInfos[i].tileChunkData.Length; j++)
                    {
                        // Each flag turns true once any renderer meets it, so the two conditions
                        // can be met by different renderers. A chunk with no renderers leaves both
                        // false and is deactivated.
                        bool isMinLowerThanMax = false;
                        bool isMaxGreaterThanMin = false;

                        for (int k = 0; k < LevelInfos[i].tileChunkData[j].renderers.Length; k++)
                        {
                            if (!isMinLowerThanMax)
                                isMinLowerThanMax = LevelInfos[i].tileChunkData[j].renderers[k].bounds.min.x < xRight;

                            if (!isMaxGreaterThanMin)
                                isMaxGreaterThanMin = LevelInfos[i].tileChunkData[j].renderers[k].bounds.max.x > xLeft;
                        }

                        // SetActive is called only when the active state actually changes.
                        if (isMinLowerThanMax && isMaxGreaterThanMin && !LevelInfos[i].tileChunkData[j].parent.activeSelf)
                            LevelInfos[i].tileChunkData[j].parent.SetActive(true);

                        if (!isMaxGreaterThanMin || !isMinLowerThanMax)
                        {
                            if (LevelInfos[i].tileChunkData[j].parent.activeSelf)
                                LevelInfos[i].tileChunkData[j].parent.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends a level summary. The result is Abandon when the player quit, otherwise Loss when the
    /// timer ran out, and Win in all other cases.
    /// </summary>
    public void EndGameAnalytics(bool playerQuit)
    {
        Dictionary<string, string> ADBMobileMetadata = new Dictionary<string, string>();
        ADBMobileMetadata.Add("viahenrydangerwarp.pageName", "Level Summary");
        ADBMobileMetadata.Add("viahenrydangerwarp.levelSummary", "Level Summary");
        ADBMobileMetadata.Add("viahenrydangerwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
        ADBMobileMetadata.Add("viahenrydangerwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
        ADBMobileMetadata.Add("viahenrydangerwarp.characterName", GameDatabase.Instance.GetCharacter(GameManager.SelectedCharacter).DisplayName);
        ADBMobileMetadata.Add("viahenrydangerwarp.levelResult",(playerQuit ? "Abandon" : (TimerEnded ? "Loss" : "Win")));
        ADBMobileMetadata.Add("viahenrydangerwarp.emblemsEarned", LevelScoring.EmblemCount.ToString());
        ADBMobileMetadata.Add("viahenrydangerwarp.enemyHitNumber", LevelScoring.DefeatedEnemiesCount.ToString());
        ADBMobileMetadata.Add("viahenrydangerwarp.powerUpsCollected", LevelScoring.PowerupsCollected.ToString());
        ADBMobileMetadata.Add("viahenrydangerwarp.coinsEarned", LevelScoring.CollectedCoinCount.ToString());
        ADBMobile.TrackState("Level Summary", ADBMobileMetadata);

    }
}

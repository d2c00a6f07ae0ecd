/*
 * Holds the game's static shared state: the player list, the running GameMode and a table of
 * statistics. Initialize runs once and does the following in order: sets the target frame rate
 * from the device, loads the first saved profile as the main player, builds statistics from that
 * profile's saved values, enables achievements, fills the sound pools and sends a startup
 * analytics event. It must run before the Selected properties or statistics are used. CreateGame
 * and EndGame create and tear down the GameMode, and the statistic handlers read ActiveGameMode
 * and the main player's selections whenever game events fire.
 */
using UnityEngine;
using System.Collections.Generic;
using DeltaDNA;

/// <summary>
/// Manages the GameMode for the level, as well as top level things and players (Not camera). Will
/// probably become the most important class out of everything, since the GameMode controls how the game plays.
/// </summary>
public static class GameManager
{
    /// <summary>
    /// Entry 0 is the main player; LoadFirstPlayerProfile adds it during Initialize, and nothing
    /// here adds further entries.
    /// </summary>
    private static List<PlayerInfo> playerInfos = new List<PlayerInfo>();

    /// <summary>
    /// Returns the live list, so adding or removing entries through it changes what GetMainPlayer
    /// returns.
    /// </summary>
    public static List<PlayerInfo> PlayerInfos
    {
        get
        {
            return playerInfos;
        }
    }

    /// <summary>
    /// Set by CreateGame and cleared only by EndGame; LevelInfo.Awake and several statistic
    /// handlers read it, so it is null outside a running game.
    /// </summary>
    private static GameMode activeGameMode = null;

    public static GameMode ActiveGameMode
    {
        get 
        { 
            return activeGameMode; 
        }
    }

    /// <summary>
    /// Keyed by the eStatisticType name string; each entry is added once in InitializeStatistics,
    /// and the Statistics property hands out this same dictionary.
    /// </summary>
    private static Dictionary<string, Statistic> statistics = new Dictionary<string, Statistic>();

	/// <summary>
	/// The three Selected properties read and write the main player's profile data directly. Before
	/// a profile is loaded, GetMainPlayer returns null and the chained call throws a
	/// NullReferenceException.
	/// </summary>
	public static eGameDatabaseWorlds SelectedWorld
	{
		get
		{ 
			return GetMainPlayer().GetPlayerProfile().GetData().SelectedWorld;
		}
		set
		{
			GetMainPlayer().GetPlayerProfile().GetData().SelectedWorld = value;
		}
	}
	
	public static eGameDatabaseLevels SelectedLevel
	{
		get 
		{
			return GetMainPlayer().GetPlayerProfile().GetData().SelectedLevel; 
		}
		set 
		{
			GetMainPlayer().GetPlayerProfile().GetData().SelectedLevel = value; 
		}
	}
	
	public static eGameDatabaseCharacters SelectedCharacter
	{
		get
		{ 
			return GetMainPlayer().GetPlayerProfile().GetData().SelectedCharacter;
		}
		set
		{ 
			GetMainPlayer().GetPlayerProfile().GetData().SelectedCharacter = value; 	
		}
	}

    public static Dictionary<string, Statistic> Statistics
    {
        get
        {
            return statistics;
        }
    }

    /// <summary>
    /// Set to true only after every step of Initialize finishes, so a step that throws leaves it
    /// false and a later call repeats the steps.
    /// </summary>
    static bool firstInit = false;

    /// <summary>
    /// Initializes the GameManager, must be called before any other method in the GameManager is used.
    /// If already initialized, calling again will have no effect.
    /// </summary>
    public static void Initialize()
    {
        if (!firstInit)
        {
            // The profile must load before InitializeStatistics, which reads the main player's
            // saved statistics through GetMainPlayer.
            SetQualitySettings();

            // Load profiles
            LoadFirstPlayerProfile();
            InitializeStatistics();

            // Activate achievements
            GameDatabase.Instance.EnableAchievements();

            foreach(SoundGroup sg in SoundGroupDatabase.Instance.GetSoundGroups())
            {
                sg.PopulateAudioSourcePool();
            }

            StartupAnalytics();

            firstInit = true;
        }
    }

    private static void StartupAnalytics()
    {
        // Records a single gameStarted event carrying Application.version as clientVersion; the
        // firstInit guard in Initialize keeps it to once per run.
        GameEvent newEvent = new GameEvent("gameStarted")
            .AddParam("clientVersion", Application.version);

        DDNA.Instance.RecordEvent(newEvent);
    }

    /// <summary>
    /// Sets the quality settings based upon the device.
    /// </summary>
    private static void SetQualitySettings()
    {
        // processorFrequency is in MHz. Two cores at 1200 MHz hit the first branch and four cores
        // at 2000 MHz hit the second, both giving 30 fps. Two cores at 1500 MHz match neither
        // branch, since the second needs more than two cores, so they get 60, as does any device
        // with more than four cores.
        Debug.Log("Processor count: " + SystemInfo.processorCount);
        Debug.Log("Processor frequency: " + SystemInfo.processorFrequency);
        Debug.Log("Screen width: " + Screen.width);
        Debug.Log("Screen height: " + Screen.height);

        // Presets based on processor count and frequency
        if (SystemInfo.processorCount <= 2 && SystemInfo.processorFrequency < 1300)
        {
            Debug.Log("Setting target framerate to 30");
            Application.targetFrameRate = 30;
        }
        else if (SystemInfo.processorCount <= 4 && SystemInfo.processorCount > 2 && SystemInfo.processorFrequency < 2300)
        {
            Debug.Log("Setting target framerate to 30");
            Application.targetFrameRate = 30;
        }
        else
        {
            Debug.Log("Setting target framerate to 60");
            Application.targetFrameRate = 60;
        }
    }

	/// <summary>
	/// Returns entry 0 of playerInfos. With an empty list or a null first entry it logs an error
	/// and returns null instead of throwing, so callers that chain on the result need Initialize to
	/// have loaded the profile.
	/// </summary>
	public static PlayerInfo GetMainPlayer()
	{
		if(playerInfos.Count > 0 && playerInfos[0] != null)
		{
			return playerInfos[0];
		}
		else
		{
			Debug.LogError("Critical error: Attempted access to main player while main player was not loaded or initialized!");
			return null;
		}
	}

    /// <summary>
    /// Create a new game.
    /// </summary>
    public static void CreateGame(eGameMode gameMode)
    {
        // Takes a game mode object from the factory and keeps its GameMode component; any other
        // eGameMode value leaves activeGameMode as it was. A mode that is already running isn't
        // ended here, so without EndGame the old reference is simply overwritten.
        GameObject gameModeObj = null;

        switch (gameMode)
        {
            case eGameMode.Level:
                gameModeObj = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.LevelGameMode, true);
                activeGameMode = gameModeObj.GetComponent<GameMode>();
                break;

            case eGameMode.Boss:
                gameModeObj = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.BossGameMode, true);
                activeGameMode = gameModeObj.GetComponent<GameMode>();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Ends the current game.
    /// </summary>
    public static void EndGame()
    {
        if (activeGameMode != null)
        {
            // Nothing happens unless the mode's state machine is already in LeavingScene; in any
            // other state the mode stays active and a later call is needed.
            if (activeGameMode.GameState.StateMachine.CurrentState == eGameState.LeavingScene)
            {
                // Both the pause controller's object and the mode's object are destroyed. The
                // reference is cleared at once, so ActiveGameMode reads null even though Unity
                // only finishes destroying objects at the end of the frame.
                GameObject.Destroy(activeGameMode.PauseController.gameObject);
                GameObject.Destroy(activeGameMode.gameObject);
                activeGameMode = null;

                // If the time is paused end the game and start a new one, we need to reset the timescale or something in the next
                // level might be paused since it will be the same timeScale outside of level loading time.
                Time.timeScale = 1;
            }
        }
    }

	/// <summary>
	/// Decides whether the final screen should show and records the reason in
	/// FinalScreenMenuController.WinState. The final boss check runs first, so FinalBoss wins when
	/// both conditions hold; the viewed flags are only read here.
	/// </summary>
	public static bool ShowFinalScreen(PlayerProfile profile)
	{
		// If they didn't view the final boss screen yet
		if(!profile.GetData().HasViewedFinalBossSuccessScreen)
		{
			// Completion is looked up by the boss level's ID; a missing key counts as not
			// completed.
			LevelGameDatabaseEntry finalBoss = GameDatabase.Instance.GetLevel(eGameDatabaseLevels.level_groovetopiaBoss);
			
			// If they beat the final boss, show success screen
			if(profile.GetData().LevelCompleted.ContainsKey(finalBoss.ID) && profile.GetData().LevelCompleted[finalBoss.ID])
			{
				FinalScreenMenuController.WinState = eWinState.FinalBoss;
				return true;
			}
		}
		
		// If they didn't do all the emblems
		if(!profile.GetData().HasViewedAllEmblemsSuccessScreen)
		{
			int emblemCount = 0;
			int emblemsTotal = 0;
			
			// Makes sure both character keys exist in LevelEmblems so the indexer lookups below
			// find them; as a side effect this writes empty EmblemFlags into the profile data.
			profile.GetData().LevelEmblems.AddIfNotPresent(eGameDatabaseCharacters.character_kiddanger, new EmblemFlags());
			profile.GetData().LevelEmblems.AddIfNotPresent(eGameDatabaseCharacters.character_captainman, new EmblemFlags());
			
			
			// find max number
			for(int i = 0; i < GameDatabase.Instance.Worlds.Count; i++)
			{
				// The total comes from the level database, not the profile: a tutorial world with
				// 2 levels adds 6 and any other world with 5 levels adds 30. Emblems set for both
				// characters are summed and compared with that total.
				if(GameDatabase.Instance.Worlds[i].ID == GameDatabase.Instance.GetWorld(eGameDatabaseWorlds.world_tutorial).ID)
				{
					emblemsTotal += GameDatabase.Instance.Worlds[i].Levels.Count * 3;
				}
				else
				{
					emblemsTotal += GameDatabase.Instance.Worlds[i].Levels.Count * 6;
				}
				
				foreach(LevelGameDatabaseEntry entry in GameDatabase.Instance.Worlds[i].Levels)
				{
					if(profile.GetData().LevelEmblems[eGameDatabaseCharacters.character_kiddanger].ContainsKey(entry.ID))
					{
						emblemCount += profile.GetData().LevelEmblems[eGameDatabaseCharacters.character_kiddanger].CountEmblemsSet(entry.ID);
					}
					
					if(profile.GetData().LevelEmblems[eGameDatabaseCharacters.character_captainman].ContainsKey(entry.ID))
					{
						emblemCount += profile.GetData().LevelEmblems[eGameDatabaseCharacters.character_captainman].CountEmblemsSet(entry.ID);
					}
				}
			}
			
			// Uses >=, so a count above the total also passes; with no worlds both values are 0
			// and the all-emblems screen is chosen.
			if(emblemCount >= emblemsTotal)
			{
				FinalScreenMenuController.WinState = eWinState.AllEmblems;
				return true;
			}
		}
		
		return false;
	}

    /// <summary>
    /// Always loads the profile named profile0 and appends it, making it player 0; Initialize is
    /// its only caller.
    /// </summary>
    private static void LoadFirstPlayerProfile()
    {
        PlayerProfile playerProfile = PlayerProfileManager.GetPlayerProfile("profile0");
        playerProfile.LoadProfile();
        playerInfos.Add(new PlayerInfo(playerProfile));
    }

    /// <summary>
    /// Each statistic starts from the value saved in the main player's profile under the same key
    /// and gets a setup delegate that takes the Statistic and subscribes handlers to static game
    /// events. The handlers are never unsubscribed here, so they stay attached for the rest of the
    /// run.
    /// </summary>
    private static void InitializeStatistics()
    {
        statistics.Add(eStatisticType.CoinCount.ToString(),
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.CoinCount.ToString()],
            delegate(Statistic stat)
            {
                // Adds one per coin picked up; nothing here resets it.
                CoinPickup.OnCoinPickupEvent += delegate(CoinPickup coinPickup)
                {
                    stat.SetData(stat.GetData() + 1);
                };      
            })); 

        statistics.Add(eStatisticType.TimeCollected.ToString(), 
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.TimeCollected.ToString()], 
            delegate(Statistic stat)
            {
                // Accumulates each pickup's TimerAmount, so pickups worth 5 and 10 add 15.
                TimerPickup.OnTimerPickup += delegate(TimerPickup timer)
                {
                    stat.SetData(stat.GetData() + timer.TimerAmount);
                };
            }));

        statistics.Add(eStatisticType.TimersCollectedDuringBoss.ToString(),
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.TimersCollectedDuringBoss.ToString()], 
            delegate(Statistic stat)
            {
                // Set when a boss is won without collecting any timers.
                GameMode.OnLevelComplete += delegate(LevelScoringData scoringData)
                {
                    // Sets a flag of 1 after a won boss level with zero timers collected; nothing
                    // here sets it back.
                    if (ActiveGameMode is BossGameMode && scoringData.TimersCollected == 0 &&
                        scoringData.WinState == eGameWinState.Win)
                    {
                        stat.SetData(1);
                    }
                };
            }));

        statistics.Add(eStatisticType.PowerUpCollectedCount.ToString(),
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.PowerUpCollectedCount.ToString()],
            delegate(Statistic stat)
            {
                // Updates the overall count, then a count keyed by the powerup's database ID, then
                // the same-type streak below.
                PowerupPickup.OnPowerupPickup += delegate(PowerupPickup pickup)
                {
					// Overall PowerUp Collection
                    stat.SetData(stat.GetData() + 1);

					// Per Powerup Collection
					stat.SetData(stat.GetData(GameDatabase.Instance.GetPowerup(pickup.PowerupType).ID) + 1, GameDatabase.Instance.GetPowerup(pickup.PowerupType).ID);

					// Track consecutive powerup collections
					int pickupHashCode = pickup.GetType().GetHashCode();
					// If the auxillary data doesn't match the current pickup identifier
					if(pickupHashCode != stat.GetData("Auxilary"))
					{
						stat.SetData(1, "NoInteruptions");
					}
					else
					{
						stat.SetData(stat.GetData("NoInteruptions") + 1, "NoInteruptions");
					}
					stat.SetData(pickup.GetType().GetHashCode(), "Auxilary");
                };
            }));

		statistics.Add(eStatisticType.PowerUpCollectedInCurrentLevelCount.ToString(),
		new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.PowerUpCollectedInCurrentLevelCount.ToString()],
		delegate(Statistic stat) 
		{
			// Keeps the same two counts as PowerUpCollectedCount, but ClearData wipes them each
			// time a level finishes loading, so they cover only the current level.
			PowerupPickup.OnPowerupPickup += delegate(PowerupPickup pickup)
			{
				// Overall PowerUp Collection
				stat.SetData(stat.GetData() + 1);

				stat.SetData(stat.GetData(GameDatabase.Instance.GetPowerup(pickup.PowerupType).ID) + 1, GameDatabase.Instance.GetPowerup(pickup.PowerupType).ID);
			};

			// Clear the data per level
			LevelManager.OnLevelLoadingComplete += delegate()
			{
				stat.ClearData();
			};
		}));

		statistics.Add(eStatisticType.TranquilizerGlovePickup.ToString(),
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.TranquilizerGlovePickup.ToString()],
            delegate(Statistic stat)
            {
                PowerupPickup.OnPowerupPickup += delegate(PowerupPickup pickup)
                {
					// Sets the flag only when the profile holds both upgrade_jetgloves and
					// upgrade_extendopunch and the pickup is powerup_tranquilizer; the key is that
					// powerup's enum name.
					if(GetMainPlayer().GetPlayerProfile().GetData().Upgrades.ContainsKey(eGameDatabaseUpgrades.upgrade_jetgloves.ToString()))
					{
						if(GetMainPlayer().GetPlayerProfile().GetData().Upgrades.ContainsKey(eGameDatabaseUpgrades.upgrade_extendopunch.ToString())
							&& pickup.PowerupType == eGameDatabasePowerups.powerup_tranquilizer)
						{
							stat.SetData(1, eGameDatabasePowerups.powerup_tranquilizer.ToString());
						}
					}
                };
            }));

        statistics.Add(eStatisticType.EnemiesDefeated.ToString(),
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.EnemiesDefeated.ToString()],
            delegate(Statistic stat)
            {
                CharacterPawn.OnEnemyDiedEvent += delegate()
                {
                    stat.SetData(stat.GetData() + 1);
                };
            }));

        statistics.Add(eStatisticType.EnemiesDefeatedInAir.ToString(),
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.EnemiesDefeatedInAir.ToString()],
            delegate(Statistic stat)
            {
                CharacterPawn.OnEnemyDiedEvent += delegate()
                {
                    // Counts kills made while the first player's pawn is airborne. A grounded
                    // kill, a landing or a level load clears the count, so two air kills then a
                    // landing goes 1, 2, then cleared. ActiveGameMode has to be set whenever an
                    // enemy dies.
                    if (!GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.Pawn.IsGrounded)
                    {
                        stat.SetData(stat.GetData() + 1);
                    }
                    else
                    {
                        stat.ClearData();
                    }
                };

				PlayerController.OnPlayerLanded += delegate()
				{
					stat.ClearData();
				};

				LevelManager.OnLevelLoadingComplete += delegate()
				{
					stat.ClearData();
				};
            }));

        statistics.Add(eStatisticType.TimeSinceEnemyDefeated.ToString(),
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.TimeSinceEnemyDefeated.ToString()], 
            delegate(Statistic stat)
            {
                // Auxilary holds the time of the last kill and starts at 0, so a first kill at
                // 12.5 s stores 12.5 and a next kill at 20 s stores 7.5.
                stat.SetData(0, "Auxilary");
                CharacterPawn.OnEnemyDiedEvent += delegate()
                {
                    stat.SetData(Time.time - stat.GetData("Auxilary"));
                    stat.SetData(Time.time, "Auxilary");
                };
            }));

        statistics.Add(eStatisticType.CoinPercentCollectedInALevel.ToString(), 
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.CoinPercentCollectedInALevel.ToString()], 
            delegate(Statistic stat)
            {
                GameMode.OnCoinsCollectedPercentage += delegate(float percentage)
                {
                    // Keeps the best percentage ever reported: reports of 0.4, 0.7 and 0.5 leave
                    // 0.7.
                    stat.SetData(Mathf.Max(stat.GetData(), percentage));
                };
            }));

        statistics.Add(eStatisticType.EnemyPercentDefeatedInALevel.ToString(), 
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.EnemyPercentDefeatedInALevel.ToString()], 
            delegate(Statistic stat)
            {
                GameMode.OnEnemiesDefeatedPercentage += delegate(float percentage)
                {
                    stat.SetData(Mathf.Max(stat.GetData(), percentage));
                };
            }));

        statistics.Add(eStatisticType.TimeRemaining.ToString(), 
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.TimeRemaining.ToString()], 
            delegate(Statistic stat)
            {
                GameMode.OnLevelComplete += delegate(LevelScoringData scoringData)
                {
                    // Stores the latest positive remaining time, not the best one; a result of 0
                    // or less keeps the old value.
                    if (scoringData.Time > 0)
                    {
                        stat.SetData(scoringData.Time);
                    }
                };
            }));

        statistics.Add(eStatisticType.LevelsWithAllEmblemsCollected.ToString(), 
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.LevelsWithAllEmblemsCollected.ToString()], 
            delegate(Statistic stat)
            {
                GameMode.OnEmblemsAdded += delegate(int emblemCount)
                {
                    // Counts an event only when exactly 3 emblems arrive in one call.
                    if (emblemCount == 3)
                    {
                        stat.SetData(stat.GetData() + 1);
                    }
                };
            }));

        statistics.Add(eStatisticType.EmblemsCollected.ToString(), 
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.EmblemsCollected.ToString()], 
            delegate(Statistic stat)
            {
                GameMode.OnEmblemsAdded += delegate(int emblemCount)
                {
                    // Adds every emblem batch to the running total.
                    stat.SetData(stat.GetData() + emblemCount);
                };
            }));

		statistics.Add(eStatisticType.EmblemsCollectedAsKD.ToString(), 
		new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.EmblemsCollectedAsKD.ToString()], 
			delegate(Statistic stat)
			{
				GameMode.OnEmblemsAdded += delegate(int emblemCount)
				{
					// Only while character_kiddanger is selected: adds to the total and to a count
					// keyed by the selected world's enum name.
					if(SelectedCharacter == eGameDatabaseCharacters.character_kiddanger)
					{
						stat.SetData(stat.GetData() + emblemCount);
						stat.SetData(stat.GetData(SelectedWorld.ToString()) + emblemCount, SelectedWorld.ToString());
					}
				};
			}));

		statistics.Add(eStatisticType.EmblemsCollectedAsCM.ToString(), 
		new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.EmblemsCollectedAsCM.ToString()], 
			delegate(Statistic stat)
			{
				GameMode.OnEmblemsAdded += delegate(int emblemCount)
				{
					// The same two counts as above, kept only while character_captainman is
					// selected.
					if(SelectedCharacter == eGameDatabaseCharacters.character_captainman)
					{
						stat.SetData(stat.GetData() + emblemCount);
						stat.SetData(stat.GetData(SelectedWorld.ToString()) + emblemCount, SelectedWorld.ToString());
					}
				};
			}));

        statistics.Add(eStatisticType.LevelsCompleted.ToString(), 
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.LevelsCompleted.ToString()],
            delegate(Statistic stat)
            {
                GameMode.OnLevelFirstCompleted += delegate()
                {
                    // Adds one per OnLevelFirstCompleted event raised by GameMode.
                    stat.SetData(stat.GetData() + 1);
                };
            }));

        statistics.Add(eStatisticType.HeadsJumpedOnInARow.ToString(),
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.HeadsJumpedOnInARow.ToString()],
            delegate(Statistic stat)
            {
                // Counts trampoline bounces chained without touching the ground; a landing or a
                // level load clears the count.
                Trampoline.OnTrampolined += delegate()
                {
                    // Track number
                    stat.SetData(stat.GetData() + 1);
                };

                PlayerController.OnPlayerLanded += delegate()
                {
                    // Reset the value
                    stat.ClearData();
                };

                LevelManager.OnLevelLoadingComplete += delegate()
                {
                    stat.ClearData();
                };
            }));

        statistics.Add(eStatisticType.UpgradesUnlocked.ToString(), 
			new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.UpgradesUnlocked.ToString()], 
            delegate(Statistic stat)
            {
                SaveData.OnUpgradeBought += delegate(string upgradeName)
                {
                    // Counts every purchase and also flags the upgrade by name, so buying the same
                    // name twice counts 2 while its flag stays 1.
                    stat.SetData(stat.GetData() + 1);
                    stat.SetData(1, upgradeName);
                };
            }));

		statistics.Add(eStatisticType.BossesDefeatedAsKD.ToString(), 
		new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.BossesDefeatedAsKD.ToString()], 
			delegate(Statistic stat)
			{
				GameMode.OnLevelComplete += delegate(LevelScoringData scoringData)
				{
					// Flags the selected world after a boss there is won as character_kiddanger;
					// repeat wins keep the flag at 1.
					if(ActiveGameMode is BossGameMode && SelectedCharacter == eGameDatabaseCharacters.character_kiddanger 
						&& scoringData.WinState == eGameWinState.Win)
					{
						stat.SetData(1, SelectedWorld.ToString());
					}
				};
			}));

		statistics.Add(eStatisticType.BossesDefeatedAsCM.ToString(), 
		new Statistic(GetMainPlayer().GetPlayerProfile().GetData().Statistics[eStatisticType.BossesDefeatedAsCM.ToString()], 
			delegate(Statistic stat)
			{
				GameMode.OnLevelComplete += delegate(LevelScoringData scoringData)
				{
					// Same per-world boss flag, for wins as character_captainman.
					if(ActiveGameMode is BossGameMode && SelectedCharacter == eGameDatabaseCharacters.character_captainman 
					   && scoringData.WinState == eGameWinState.Win)
					{
						stat.SetData(1, SelectedWorld.ToString());
					}
				};
			}));
    }
}

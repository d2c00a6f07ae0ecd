/*
 * Drives the level-select panel for the selected world. It lays out one button per world level and
 * one per playable character, using the game database and the main player's save data. Clicks
 * become a level load, a trip to the powerup screen, or a character change. Slide-in start
 * refreshes the buttons and the character pulse hint. Slide-in end runs CheckUnlocks, which plays
 * pending unlock reveals, marks them viewed, reports them and saves. GameManager's static
 * SelectedWorld, SelectedLevel and SelectedCharacter are read and written here, so changing
 * character also re-syncs the level buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

/// <summary>
/// Relies on SlideableUIController for the buttonLock flag and soundPlayer used below, and for the
/// slide callbacks it overrides.
/// </summary>
public sealed class LevelSelectController : SlideableUIController
{
    [SerializeField]
    private CommonLevelSelectUIController commonUIController;

    /// <summary>
    /// One entry per button slot, in the same order as the world's levels; slots past the world's
    /// level count are hidden by SyncLevelButtons.
    /// </summary>
    [SerializeField]
    private LevelButtonData[] levelButtonData;

    /// <summary>
    /// Searched by world in GetIconForLevel, which takes its sprites from entries whose World
    /// matches the selected world.
    /// </summary>
    [SerializeField]
    private LevelIconData[] levelIconData;

    /// <summary>
    /// Button i maps to GameDatabase.Instance.Characters[i] and to the character enum value i, so
    /// this array's order must follow both.
    /// </summary>
    [SerializeField]
    private CharacterButtonData[] characterButtonData;

    [SerializeField]
    private Animator captainManUnlockAnimation;

    /// <summary>
    /// Horizontal gap in local units between neighbouring level buttons, which SyncLevelButtons
    /// centres around zero.
    /// </summary>
    [SerializeField]
    private float buttonSpacing = 10.0f;

    /// <summary>
    /// Probability from 0 to 1 of playing the powerup-screen voice line on visits after the first.
    /// </summary>
    [SerializeField]
    private float chanceToPlayVOForLevelSelect = 0.25f;

    // Child images
    private const string LockImageName = "LockImage";
    private const string CheckImageName = "CheckImage";

    /// <summary>
    /// Runs each time the panel object is enabled, so button states match the profile before any
    /// slide animation, and calls RefundPowerups on the main player.
    /// </summary>
    private void OnEnable()
    {
        SyncLevelButtons();
        SyncCharacterButtons();
        GameManager.GetMainPlayer().RefundPowerups();
    }

    /// <summary>
    /// Each click handler ignores input while the inherited buttonLock is set or a level is
    /// loading, then passes a fixed slot index; the level's own game mode, not the handler name,
    /// decides how slot 3 looks.
    /// </summary>
    public void OnPlayLevel1Clicked()
    {
        if (buttonLock == false && LevelManager.Instance.IsLoadingLevel() == false)
        {
            SelectLevelIfUnlocked(0);
        }
    }

    public void OnPlayLevel2Clicked()
    {
        if (buttonLock == false && LevelManager.Instance.IsLoadingLevel() == false)
        {
            SelectLevelIfUnlocked(1);
        }
    }

    public void OnPlayLevel3Clicked()
    {
        if (buttonLock == false && LevelManager.Instance.IsLoadingLevel() == false)
        {
            SelectLevelIfUnlocked(2);
        }
    }

    public void OnPlayBossClicked()
    {
		if (buttonLock == false && LevelManager.Instance.IsLoadingLevel() == false)
        {
            SelectLevelIfUnlocked(3);
		}
    }

    public void OnPlayCharacter1Clicked()
    {
		if (buttonLock == false && LevelManager.Instance.IsLoadingLevel() == false)
        {
            SelectCharacterIfUnlocked(0);
		}
    }

    public void OnPlayCharacter2Clicked()
    {
        if (buttonLock == false && LevelManager.Instance.IsLoadingLevel() == false)
        {
            SelectCharacterIfUnlocked(1);
        }
    }

    /// <summary>
    /// Called from OnSlideInAnimationEnd after a fresh sync. For each button whose entry is in
    /// UnviewedDatabaseEntryUnlocks, it sets viewUnlock so the animator plays the reveal and moves
    /// the ID to DatabaseEntryUnlocks so the reveal happens once. It also sends a Feature Unlocked
    /// event. The profile is saved once, after both loops.
    /// </summary>
    public void CheckUnlocks()
	{
        SyncLevelButtons();
        SyncCharacterButtons();

        SaveData data = GameManager.GetMainPlayer().GetPlayerProfile().GetData();

        // Indexes world levels by button index; buttons beyond the world's level count are hidden
        // and skipped.
        for (int index = 0; index < levelButtonData.Length && index < GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).Levels.Length; index++)
        {
            LevelGameDatabaseEntry level = GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).Levels[index];
            bool viewUnlock = data.UnviewedDatabaseEntryUnlocks.Contains(level.ID);
            levelButtonData[index].animator.SetBool("viewUnlock", viewUnlock);

            if (viewUnlock == true)
            {
                data.UnviewedDatabaseEntryUnlocks.Remove(level.ID);
                data.DatabaseEntryUnlocks.Add(level.ID);

                // Analytics
                Dictionary<string, string> featureUnlockedTrackInfo = new Dictionary<string, string>();
                featureUnlockedTrackInfo.Add("viahenrydangerwarp.featureName", level.ID); // The Character or Level that was unlocked.
                featureUnlockedTrackInfo.Add("viahenrydangerwarp.levelNumber", level.DisplayName);
                featureUnlockedTrackInfo.Add("viahenrydangerwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);

                ADBMobile.TrackState("Feature Unlocked", featureUnlockedTrackInfo);
            }
        }

        // Assumes GameDatabase.Instance.Characters has at least as many entries as there are
        // character buttons, matched by index.
        for (int index = 0; index < characterButtonData.Length; index++)
        {
            CharacterGameDatabaseEntry character = GameDatabase.Instance.Characters[index];
            bool viewUnlock = data.UnviewedDatabaseEntryUnlocks.Contains(character.GetSaveID());
            characterButtonData[index].animator.SetBool("viewUnlock", viewUnlock);

            if (viewUnlock == true)
            {
                data.UnviewedDatabaseEntryUnlocks.Remove(character.GetSaveID());
                data.DatabaseEntryUnlocks.Add(character.GetSaveID());

                // Analytics
                Dictionary<string, string> featureUnlockedTrackInfo = new Dictionary<string, string>();
                featureUnlockedTrackInfo.Add("viahenrydangerwarp.featureName", character.GetSaveID()); // The Character or Level that was unlocked.
                // A character has no level of its own, so the event reports the currently selected
                // level's display name.
                featureUnlockedTrackInfo.Add("viahenrydangerwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
                featureUnlockedTrackInfo.Add("viahenrydangerwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);

                ADBMobile.TrackState("Feature Unlocked", featureUnlockedTrackInfo);
            }
        }

		GameManager.GetMainPlayer().GetPlayerProfile().SaveProfile();
	}

	/// <summary>
	/// Decides whether the pulse hint on the character_captainman button shows. It hides when that
	/// character was already chosen in this world, or is locked with no pending unlock. If it is
	/// the current selection, the world is recorded so the first test hides it from then on;
	/// otherwise it shows. Example: unlocked, never picked in this world, another character
	/// selected gives a visible pulse.
	/// </summary>
	public void CheckPlayCharacterPulseAnimation()
	{
		PlayerProfile profile = GameManager.GetMainPlayer().GetPlayerProfile();
		CharacterGameDatabaseEntry captainMan = GameDatabase.Instance.GetCharacter(eGameDatabaseCharacters.character_captainman);
		bool isCaptainManLocked = captainMan.IsLocked(profile);

		WorldGameDatabaseEntry world = GameDatabase.Instance.GetWorld(GameManager.SelectedWorld);

		// A pending entry in UnviewedDatabaseEntryUnlocks counts as unlocked here, so this check
		// must run before CheckUnlocks moves it out of that list.
		if (profile.GetData().CaptainManSelectedForWorld.Contains(world.ID) == true ||
			(isCaptainManLocked == true && profile.GetData().UnviewedDatabaseEntryUnlocks.Contains(captainMan.GetSaveID()) == false))
		{
			captainManUnlockAnimation.gameObject.SetActive(false);
		}
		else if (GameManager.SelectedCharacter == eGameDatabaseCharacters.character_captainman)
		{
			captainManUnlockAnimation.gameObject.SetActive(false);
			// No save is made here; the entry is written whenever the profile is next saved.
			GameManager.GetMainPlayer().GetPlayerProfile().GetData().CaptainManSelectedForWorld.Add(world.ID);
		}
		else
		{
			captainManUnlockAnimation.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Syncs before calling the base so buttons are correct while the panel slides in; the pulse
	/// check runs here, ahead of CheckUnlocks at slide-in end.
	/// </summary>
	public override void OnSlideInAnimationStart()
    {
        SyncLevelButtons();
        SyncCharacterButtons();
		CheckPlayCharacterPulseAnimation();

        base.OnSlideInAnimationStart();
    }

    public override void OnSlideInAnimationEnd()
    {
        CheckUnlocks();

        base.OnSlideInAnimationEnd();
    }

    public override void OnSlideOutAnimationEnd()
    {
        base.OnSlideOutAnimationEnd();
    }

    /// <summary>
    /// Releases the shared level-selection state on the common controller without calling the base
    /// implementation.
    /// </summary>
    public override void OnSlideOutBounce()
    {
        commonUIController.LevelSelectionState.Unlock();
    }

    /// <summary>
    /// levelIndex is a position in the selected world's Levels, 0 to 3 from the click handlers. A
    /// locked level only plays the Disabled sound. An unlocked one becomes
    /// GameManager.SelectedLevel and opens the powerup screen if it supports any powerups,
    /// otherwise it loads its primary scene at once. The Select sound follows either path.
    /// </summary>
    private void SelectLevelIfUnlocked(int levelIndex)
    {
        bool isLocked = GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).Levels[levelIndex].IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());
        if (isLocked != true)
        {
            LevelGameDatabaseEntry selectedLevel = GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).Levels[levelIndex];

            // The level's ID string must be the exact name of an eGameDatabaseLevels member,
            // otherwise Enum.Parse throws and the rest of the selection does not run.
            GameManager.SelectedLevel = (eGameDatabaseLevels)Enum.Parse(typeof(eGameDatabaseLevels), GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).Levels[levelIndex].ID);

            if (selectedLevel.SupportedPowerups.Length > 0)
            {
                commonUIController.GoToPowerup();
                // The first visit plays a dedicated voice line and sets and saves the flag, so
                // later visits take the random branch instead.
                if (GameManager.PlayerInfos[0].GetPlayerProfile().GetData().HasPowerupScreenBeenVisited == false)
                {
                    soundPlayer.Play(eSoundTypes.FirstTimeInPowerupScreen);
                    GameManager.PlayerInfos[0].GetPlayerProfile().GetData().HasPowerupScreenBeenVisited = true;
                    GameManager.GetMainPlayer().SaveProfile();
                }
                else if (UnityEngine.Random.Range(0.0f, 1.0f) < this.chanceToPlayVOForLevelSelect)
                {
                    soundPlayer.Play(eSoundTypes.ToPowerupSelect);
                }
            }
            else
            {
                // Levels without powerups skip the powerup screen, so the first-play voice line
                // and its saved flag are handled here before loading.
                if (GameManager.PlayerInfos[0].GetPlayerProfile().GetData().HasAnyLevelBeenPlayed == false)
                {
                    soundPlayer.Play(eSoundTypes.FirstPlayedLevel);
                    GameManager.PlayerInfos[0].GetPlayerProfile().GetData().HasAnyLevelBeenPlayed = true;
                    GameManager.GetMainPlayer().SaveProfile();
                }

                LevelManager.Instance.LoadLevel(selectedLevel.PrimaryScene);
            }

            soundPlayer.Play(eSoundTypes.Select);
        }
        else
        {
            soundPlayer.Play(eSoundTypes.Disabled);
        }
    }

    // This function exists because our button animations do not return some buttons to their base state when hidden.
    private void SyncLevelButtons()
    {
        // Move buttons around
        int levelCount = GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).Levels.Count;
        // Start position that centres the row on zero. Example: four levels and spacing 10 give
        // -15, so buttons land at -15, -5, 5 and 15; three levels give -10, 0 and 10.
        float xPosition = -(levelCount - 1) * buttonSpacing * 0.5f;
        for (int index = 0; index < levelButtonData.Length; ++index)
        {
            if (index >= levelCount)
            {
                levelButtonData[index].Button.gameObject.SetActive(false);
            }
            else
            {
                LevelGameDatabaseEntry level = GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).Levels[index];
				levelButtonData[index].Button.gameObject.SetActive(true);

                levelButtonData[index].Button.transform.localPosition = new Vector3(xPosition + buttonSpacing * index, levelButtonData[index].Button.transform.localPosition.y, levelButtonData[index].Button.transform.localPosition.z);

                // Reset stuff
                levelButtonData[index].Button.image.sprite = this.GetIconForLevel(GameManager.SelectedWorld, index);

				// Is the level locked?
                bool isLevelLocked = level.IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());
                bool isBoss = level.SupportedGameMode == eGameMode.Boss;

                // Cleared here so a reveal plays only when CheckUnlocks sets it again after the
                // slide-in.
                levelButtonData[index].animator.SetBool("viewUnlock", false);


                // Boss
                if (level.SupportedGameMode != eGameMode.Boss)
                {
                    levelButtonData[index].levelObject.SetActive(true);
                    levelButtonData[index].bossObject.SetActive(false);

                    levelButtonData[index].TitleText.text = level.LocalizedName;
                    levelButtonData[index].LevelLockImage.gameObject.SetActive(isLevelLocked);

                    levelButtonData[index].animator.SetBool("isBoss", isBoss);
                    levelButtonData[index].animator.SetBool("isLocked", isLevelLocked);
				}
                else
                {
                    levelButtonData[index].levelObject.SetActive(false);
                    levelButtonData[index].bossObject.SetActive(true);

                    levelButtonData[index].LevelLockImage.gameObject.SetActive(isLevelLocked);
                    levelButtonData[index].UnlockCountImage.gameObject.SetActive(isLevelLocked);
                    levelButtonData[index].UnlockCountText.gameObject.SetActive(isLevelLocked);
                    
                    levelButtonData[index].animator.SetBool("isBoss", isBoss);
                    levelButtonData[index].animator.SetBool("isLocked", isLevelLocked);

                    if(isLevelLocked == true)
                    {
                        // Boss unlock progress first makes sure both characters have emblem
                        // tables, so the indexer lookups below find them. It then adds up the
                        // emblems each character has set across every level of the world. Example:
                        // 2 on one level and 1 on another make 3, shown as 3/9 if the first unlock
                        // condition asks for 9.
                        SaveData levelData = GameManager.GetMainPlayer().GetPlayerProfile().GetData();
						levelData.LevelEmblems.AddIfNotPresent(eGameDatabaseCharacters.character_kiddanger, new EmblemFlags());
						levelData.LevelEmblems.AddIfNotPresent(eGameDatabaseCharacters.character_captainman, new EmblemFlags());

                        WorldGameDatabaseEntry worldDBEntry = GameDatabase.Instance.GetWorld(GameManager.SelectedWorld);

                        int numEmblems = 0;
                        for (int i = 0; i < worldDBEntry.Levels.Length; ++i )
                        {
                            if (levelData.LevelEmblems[eGameDatabaseCharacters.character_kiddanger].ContainsKey(worldDBEntry.Levels[i].ID))
                            {
                                numEmblems += levelData.LevelEmblems[eGameDatabaseCharacters.character_kiddanger].CountEmblemsSet(worldDBEntry.Levels[i].ID);
                            }
                            if (levelData.LevelEmblems[eGameDatabaseCharacters.character_captainman].ContainsKey(worldDBEntry.Levels[i].ID))
                            {
                                numEmblems += levelData.LevelEmblems[eGameDatabaseCharacters.character_captainman].CountEmblemsSet(worldDBEntry.Levels[i].ID);
                            }
                        }

                        // Only the first unlock condition's EmblemAmount is shown as the target.
                        levelButtonData[index].UnlockCountText.text = string.Format("{0}/{1}", numEmblems, level.UnlockConditions[0].EmblemAmount);
                    }
                }

                // Per character emblem completion
                bool[] emblemStates = new bool[3] { false, false, false };
                GameManager.GetMainPlayer().GetPlayerProfile().GetData().LevelEmblems.AddIfNotPresent(GameManager.SelectedCharacter, new EmblemFlags());
                if(GameManager.GetMainPlayer().GetPlayerProfile().GetData().LevelEmblems[GameManager.SelectedCharacter].ContainsKey(level.ID))
                {
        			emblemStates = GameManager.GetMainPlayer().GetPlayerProfile().GetData().LevelEmblems[GameManager.SelectedCharacter].ToBoolArray(level.ID);
                }

				// Each emblem object i reads emblemStates[i], so a button may hold at most as many
				// emblem objects as that array has entries.
				for (int emblemIndex = 0; emblemIndex < levelButtonData[index].Emblems.Emblems.Length; ++emblemIndex)
                {
					levelButtonData[index].Emblems.Emblems[emblemIndex].gameObject.SetActive(emblemStates[emblemIndex]);
				}
            }
        }
    }

    /// <summary>
    /// Refreshes each character button's check, lock and unlock-progress visuals from the profile.
    /// A locked stored selection first falls back to the first member returned by Enum.GetValues,
    /// which lists members in order of value.
    /// </summary>
    private void SyncCharacterButtons()
    {
        // Handle buttons sync
        CharacterGameDatabaseEntry selected = GameDatabase.Instance.GetCharacter(GameManager.SelectedCharacter);
        bool lockedSelected = selected.IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());

        if (lockedSelected == true)
        {
            GameManager.SelectedCharacter = (eGameDatabaseCharacters)Enum.GetValues(typeof(eGameDatabaseCharacters)).GetValue(0);
        }

        for (int index = 0; index < characterButtonData.Length; index++)
        {
			bool isLocked = GameDatabase.Instance.Characters[index].IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());
            // Treats the enum value as the button index, the same mapping
            // SelectCharacterIfUnlocked uses when setting it.
            bool isSelected = index == (int)GameManager.SelectedCharacter;

            characterButtonData[index].CheckImage.gameObject.SetActive(isSelected);
			characterButtonData[index].UnlockCountImage.gameObject.SetActive(isLocked);
            characterButtonData[index].UnlockCountText.gameObject.SetActive(isLocked);
            characterButtonData[index].LockImage.gameObject.SetActive(isLocked);

			characterButtonData[index].animator.SetBool("isLocked", isLocked);
			characterButtonData[index].animator.SetBool("viewUnlock", false);

            if (isLocked)
            {
                // Same two-character emblem total as the boss button, measured against this
                // character's first unlock condition.
                SaveData levelData = GameManager.GetMainPlayer().GetPlayerProfile().GetData();
                levelData.LevelEmblems.AddIfNotPresent(eGameDatabaseCharacters.character_kiddanger, new EmblemFlags());
                levelData.LevelEmblems.AddIfNotPresent(eGameDatabaseCharacters.character_captainman, new EmblemFlags());

                WorldGameDatabaseEntry worldDBEntry = GameDatabase.Instance.GetWorld(GameManager.SelectedWorld);

                int numEmblems = 0;
                for (int i = 0; i < worldDBEntry.Levels.Length; ++i)
                {
                    if (levelData.LevelEmblems[eGameDatabaseCharacters.character_kiddanger].ContainsKey(worldDBEntry.Levels[i].ID))
                    {
                        numEmblems += levelData.LevelEmblems[eGameDatabaseCharacters.character_kiddanger].CountEmblemsSet(worldDBEntry.Levels[i].ID);
                    }
                    if (levelData.LevelEmblems[eGameDatabaseCharacters.character_captainman].ContainsKey(worldDBEntry.Levels[i].ID))
                    {
                        numEmblems += levelData.LevelEmblems[eGameDatabaseCharacters.character_captainman].CountEmblemsSet(worldDBEntry.Levels[i].ID);
                    }
                }

                characterButtonData[index].UnlockCountText.text = string.Format("{0}/{1}", numEmblems, GameDatabase.Instance.Characters[index].UnlockConditions[0].EmblemAmount);
            }
        }
    }

    /// <summary>
    /// characterIndex doubles as the eGameDatabaseCharacters value. An unlocked pick updates the
    /// selection, resyncs the character buttons and plays per-character voice lines. Choosing
    /// character_captainman for the first time in a world records the world and reruns the pulse
    /// check, which then hides the hint. Level buttons are resynced in every case because their
    /// emblem icons depend on the selected character.
    /// </summary>
    private void SelectCharacterIfUnlocked(int characterIndex)
    {
        bool isLocked = GameDatabase.Instance.Characters[characterIndex].IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());

        if (isLocked != true)
        {
            GameManager.SelectedCharacter = (eGameDatabaseCharacters)characterIndex;
            SyncCharacterButtons();
            soundPlayer.Play(eSoundTypes.Select);
            if (GameManager.SelectedCharacter == eGameDatabaseCharacters.character_captainman)
            {
                soundPlayer.Play(eSoundTypes.SelectCMVO);

				WorldGameDatabaseEntry world = GameDatabase.Instance.GetWorld(GameManager.SelectedWorld);
                if (GameManager.GetMainPlayer().GetPlayerProfile().GetData().CaptainManSelectedForWorld.Contains(world.ID) == false)
                {
					GameManager.GetMainPlayer().GetPlayerProfile().GetData().CaptainManSelectedForWorld.Add(world.ID);
					CheckPlayCharacterPulseAnimation();
                }
            }
            else if (GameManager.SelectedCharacter == eGameDatabaseCharacters.character_kiddanger)
            {
                soundPlayer.Play(eSoundTypes.SelectKDVO);
            }
        }
        else
        {
            soundPlayer.Play(eSoundTypes.Disabled);
        }

        this.SyncLevelButtons();
    }

    /// <summary>
    /// Picks a level's sprite from levelIconData entries for the given world. A boss shows
    /// BossIconLocked only while it is locked with no pending unlock, so a boss about to be
    /// revealed already shows BossIcon. A Level-mode entry gets LevelIcon. Returns null when no
    /// entry matches the world or the mode is neither.
    /// </summary>
    private Sprite GetIconForLevel(eGameDatabaseWorlds world, int levelIndex)
    {
        for (int index = 0; index < levelIconData.Length; index++)
        {
            if (levelIconData[index].World == world)
            {
                PlayerProfile profile = GameManager.GetMainPlayer().GetPlayerProfile();
                LevelGameDatabaseEntry level = GameDatabase.Instance.GetWorld(world).Levels[levelIndex];

                bool isLevelLocked = GameDatabase.Instance.GetWorld(world).Levels[levelIndex].IsLocked(profile);
                bool isViewedUnlock = profile.GetData().UnviewedDatabaseEntryUnlocks.Contains(level.ID);

                if (level.SupportedGameMode == eGameMode.Boss && isLevelLocked == true && isViewedUnlock == false)
                {
                    return levelIconData[index].BossIconLocked;
                }
                else if (level.SupportedGameMode == eGameMode.Boss && (isLevelLocked == false || isViewedUnlock == true))
                {
                    return levelIconData[index].BossIcon;
                }
                else if (level.SupportedGameMode == eGameMode.Level)
                {
                    return levelIconData[index].LevelIcon;
                }
            }
        }

        return null;
    }
}

/*
 * Runs the world selection menu. SyncWorldButtons pairs each button index i with
 * GameDatabase.Instance.Worlds[i] and refreshes its lock image, animator lock flag, emblem count
 * text and icon from the main player's save data. It runs on enable, at slide-in start and at the
 * start of CheckUnlocks. Click handlers ignore input while buttonLock is set or a level is
 * loading, then select the world and hand off to the shared level-select controller. After the
 * slide-in ends, pending world unlocks are played, moved to the viewed set, reported and saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldSelectController : SlideableUIController
{
	#region Consts & Statics

	private const string EmblemCountTextName = "EmblemCount";

	#endregion // Consts & Statics

	#region Variables

	#region Unity Editor Variables

	[SerializeField]
	private CommonLevelSelectUIController commonUIController = null;

	[SerializeField]
	private WorldButtonData[] worldButtonData = null;

	[SerializeField]
	private WorldIconData[] worldIconData = null;

	[SerializeField]
	private Animator worldUnlockTutorialAnimation = null;

	#endregion // Unity Editor Variables

	#region Properties

	#endregion // Properties

	#endregion // Variables

	#region Functions

	#region Unity Functions

	private void OnEnable()
	{
		SyncWorldButtons();
	}

	private void Start()
	{
		Dictionary<string, string> contextData = new Dictionary<string, string>();
		contextData.Add("alsalin.pageName", "World Selection Menu");
		contextData.Add("alsalin.appVersion", Application.version);
		// Reports the menu view to the mobile analytics tracker with the page name and app
		// version.
		ADBMobile.TrackState("Menu Screen", contextData);
	}

	#endregion // Unity Functions

	#region Event Handlers

	public void OnTutorialButtonClicked()
	{
		if (!buttonLock && !LevelManager.Instance.IsLoadingLevel())
		{
			// SelectedLevel must be set before the LoadLevel line, because that line reads the
			// scene from GameDatabase through SelectedLevel.
			GameManager.SelectedLevel = eGameDatabaseLevels.level_tutorial;
			GameManager.SelectedWorld = eGameDatabaseWorlds.world_tutorial;
			LevelManager.Instance.LoadLevel(GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).PrimaryScene);
			GameManager.SelectedCharacter = eGameDatabaseCharacters.character_kiddanger;
			soundPlayer.Play(eSoundTypes.Select);
		}
	}

	public void OnWorld1ButtonClicked()
	{
		if (!buttonLock && !LevelManager.Instance.IsLoadingLevel())
		{
			// The button number is used directly as a Worlds index; a locked world only plays the
			// disabled sound.
			SelectWorldIfUnlocked(1);
		}
	}

	public void OnWorld2ButtonClicked()
	{
		if (!buttonLock && !LevelManager.Instance.IsLoadingLevel())
		{
			SelectWorldIfUnlocked(2);
		}
	}

	public void OnWorld3ButtonClicked()
	{
		if (!buttonLock && !LevelManager.Instance.IsLoadingLevel())
		{
			SelectWorldIfUnlocked(3);
		}
	}

	public void OnWorld4ButtonClicked()
	{
		if (!buttonLock && !LevelManager.Instance.IsLoadingLevel())
		{
			SelectWorldIfUnlocked(4);
		}
	}

	public void OnWorld5ButtonClicked()
	{
		if (!buttonLock && !LevelManager.Instance.IsLoadingLevel())
		{
			SelectWorldIfUnlocked(5);
		}
	}

	public void OnWorld6ButtonClicked()
	{
		if (!buttonLock && !LevelManager.Instance.IsLoadingLevel())
		{
			SelectWorldIfUnlocked(6);
		}
	}

	#endregion // Event Handlers

	public void CheckUnlocks()
	{
		SyncWorldButtons();

		SaveData data = GameManager.GetMainPlayer().GetPlayerProfile().GetData();

		for (int i = 0; i < worldButtonData.Length; i++)
		{
			WorldGameDatabaseEntry worldEntry = GameDatabase.Instance.Worlds[i];
			// A world whose ID is still in the unviewed list gets its unlock animation once. The
			// ID then moves to DatabaseEntryUnlocks, so later calls set viewUnlock to false.
			bool performUnlockAnimation = data.UnviewedDatabaseEntryUnlocks.Contains(worldEntry.ID);
			worldButtonData[i].animator.SetBool("viewUnlock", performUnlockAnimation);
			if (performUnlockAnimation)
			{
				data.UnviewedDatabaseEntryUnlocks.Remove(worldEntry.ID);
				data.DatabaseEntryUnlocks.Add(worldEntry.ID);

				Dictionary<string, string> contextData = new Dictionary<string, string>();
				contextData.Add("alsalin.featureName", worldEntry.ID);
				contextData.Add("alsalin.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
				contextData.Add("alsalin.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
				ADBMobile.TrackState("Feature Unlocked", contextData);
			}
		}

		// Saved once after the loop, so all unlocks consumed in this pass persist together.
		GameManager.GetMainPlayer().GetPlayerProfile().SaveProfile();
	}

	public void CheckPlayWorldPulseAnimation()
	{
		if (GameManager.GetMainPlayer().GetPlayerProfile().GetData().HasAcknowledgedWorldButtonPulse)
		{
			worldUnlockTutorialAnimation.gameObject.SetActive(false);
		}
		else
		{
			worldUnlockTutorialAnimation.gameObject.SetActive(true);
		}
	}

	public override void OnSlideInAnimationStart()
	{
		SyncWorldButtons();
		CheckPlayWorldPulseAnimation();
		base.OnSlideInAnimationStart();
	}

	public override void OnSlideInAnimationEnd()
	{
		// Pending unlocks are consumed only after the slide-in has finished; the slide-in start
		// hook has already synced the buttons by then.
		CheckUnlocks();
		base.OnSlideInAnimationEnd();
	}

	public override void OnSlideOutAnimationEnd()
	{
		base.OnSlideOutAnimationEnd();
	}

	public override void OnSlideOutBounce()
	{
		// Releases the lock on the shared level-selection state when the slide-out bounces.
		commonUIController.LevelSelectionState.Unlock();
	}

	private void SyncWorldButtons()
	{
		for (int i = 0; i < worldButtonData.Length; i++)
		{
			// Sync world lock image.
			WorldGameDatabaseEntry worldEntry = GameDatabase.Instance.Worlds[i];
			bool isWorldLocked = worldEntry.IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());
			worldButtonData[i].LockImage.gameObject.SetActive(isWorldLocked);
			worldButtonData[i].animator.SetBool("isLocked", isWorldLocked);

			// Get unlock count text.
			int unlockedLevelsCount = 0;
			SaveData data = GameManager.GetMainPlayer().GetPlayerProfile().GetData();

			// Ensures both character entries exist so the indexer lookups below cannot throw a
			// missing-key error. Existing progress is kept because the helper never overwrites.
			data.LevelEmblems.AddIfNotPresent(eGameDatabaseCharacters.character_kiddanger, new EmblemFlags());
			data.LevelEmblems.AddIfNotPresent(eGameDatabaseCharacters.character_captainman, new EmblemFlags());

			// Accumulate total set emblems for the world.
			for (int levelIndex = 0; levelIndex < worldEntry.Levels.Length; levelIndex++)
			{
				if (data.LevelEmblems[eGameDatabaseCharacters.character_kiddanger].ContainsKey(worldEntry.Levels[levelIndex].ID))
				{
					unlockedLevelsCount += data.LevelEmblems[eGameDatabaseCharacters.character_kiddanger].CountEmblemsSet(worldEntry.Levels[levelIndex].ID);
				}
				
				// Emblems of the second character are not counted for the tutorial world.
				if (data.LevelEmblems[eGameDatabaseCharacters.character_captainman].ContainsKey(worldEntry.Levels[levelIndex].ID) && worldEntry != GameDatabase.Instance.GetWorld(eGameDatabaseWorlds.world_tutorial))
				{
					unlockedLevelsCount += data.LevelEmblems[eGameDatabaseCharacters.character_captainman].CountEmblemsSet(worldEntry.Levels[levelIndex].ID);
				}
			}
			// The tutorial counts 3 emblems per level and other worlds 6. For example, a normal
			// world of 4 levels shows x/24, and a 2-level tutorial shows x/6.
			int worldEmblemsPerLevel = worldEntry == GameDatabase.Instance.GetWorld(eGameDatabaseWorlds.world_tutorial) ? 3 : 6;
			worldButtonData[i].UnlockCountText.text = string.Format("{0}/{1}", unlockedLevelsCount, worldEntry.Levels.Count * worldEmblemsPerLevel);

			// Synchronize world icons.
			worldButtonData[i].Button.image.sprite = GetIconForWorld((eGameDatabaseWorlds)i);
		}
	}

	private void SelectWorldIfUnlocked(int worldIndex)
	{
		bool worldLocked = GameDatabase.Instance.Worlds[worldIndex].IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());

		if (!worldLocked)
		{
			GameManager.SelectedWorld = (eGameDatabaseWorlds)worldIndex;

			// Only choosing world_western dismisses the pulse hint; the flag is set in the profile
			// data and the hint is hidden at once.
			if (!GameManager.GetMainPlayer().GetPlayerProfile().GetData().HasAcknowledgedWorldButtonPulse)
			{
				if (GameManager.SelectedWorld == eGameDatabaseWorlds.world_western)
				{
					GameManager.GetMainPlayer().GetPlayerProfile().GetData().HasAcknowledgedWorldButtonPulse = true;
					CheckPlayWorldPulseAnimation();
				}
			}

			commonUIController.GoToLevelSelect();
			soundPlayer.Play(eSoundTypes.Select);
		}
		else
		{
			soundPlayer.Play(eSoundTypes.Disabled);
		}
	}

	/// <summary>
	/// Linear search where the first entry for the world wins. Null is returned when none matches,
	/// and SyncWorldButtons assigns that result to the button image as is.
	/// </summary>
	private Sprite GetIconForWorld(eGameDatabaseWorlds world)
	{
		for (int i = 0; i < worldIconData.Length; ++i)
		{
			if (worldIconData[i].World == world)
			{
				return worldIconData[i].WorldIcon;
			}
		}

		return null;
	}

	#endregion // Functions
}

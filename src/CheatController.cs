/*
 * Cheat actions on the main player's profile: add 10000 coins, mark every level with a non-empty
 * ID as beaten with all emblems set for two characters, or clear the profile.
 */
using System;
using UnityEngine;

public class CheatController : MonoBehaviour
{
	public void GiveTenThousan()
	{
		GameManager.GetMainPlayer().GetPlayerProfile().GetData().CoinsCollected += 10000;
	}

	public void UnlockAllLevels()
	{
		foreach (WorldGameDatabaseEntry entry in GameDatabase.Instance.Worlds)
		{
			foreach (LevelGameDatabaseEntry level in entry.Levels)
			{
				if (string.IsNullOrEmpty(level.ID))
				{
					continue;
				}

				// Each level ID must be a name in eGameDatabaseLevels, or Enum.Parse throws and
				// the loop stops partway.
				GameDatabase.Instance.SetLevelFlag(GameManager.GetMainPlayer().GetPlayerProfile(), (eGameDatabaseLevels)Enum.Parse(typeof(eGameDatabaseLevels), level.ID), eUnlockFlag.LevelBeaten);
				
				string levelString = level.ID;
				SaveData saveData = GameManager.GetMainPlayer().GetPlayerProfile().GetData();
				// Each character needs an emblem entry before it is indexed below; the key is
				// initialized before FromBoolArray sets its three flags to true.
				saveData.LevelEmblems.AddIfNotPresent(eGameDatabaseCharacters.character_kiddanger, new EmblemFlags());
				saveData.LevelEmblems.AddIfNotPresent(eGameDatabaseCharacters.character_captainman, new EmblemFlags());
				saveData.LevelEmblems[eGameDatabaseCharacters.character_kiddanger].InitializeKey(levelString);
				saveData.LevelEmblems[eGameDatabaseCharacters.character_captainman].InitializeKey(levelString);
				saveData.LevelEmblems[eGameDatabaseCharacters.character_kiddanger].FromBoolArray(levelString, new bool[] { true, true, true });
				saveData.LevelEmblems[eGameDatabaseCharacters.character_captainman].FromBoolArray(levelString, new bool[] { true, true, true });
			}
		}
	}

	public void ClearSaveData()
	{
		GameManager.GetMainPlayer().ClearProfile();
	}
}

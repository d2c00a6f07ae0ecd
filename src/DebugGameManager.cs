/*
 * Creates one local player from the stored profile "profile0" at Start and loads it, then checks
 * keys each frame: C clears, S saves and W wipes every stored profile. Load, save and clear act
 * only on the first PlayerInfo, and they log an error if the list is empty.
 */
using System.Collections.Generic;

using UnityEngine;

public class DebugGameManager : MonoBehaviour
{
	private List<PlayerInfo> m_PlayerInfos = new List<PlayerInfo>();

	private void Start()
	{		
		CreateLocalPlayerProfile();
		LoadProfile();
	}

	private void TestSaveSystemWithCheatKeys()
	{
		if (Input.GetKeyDown(KeyCode.C))
		{
			ClearProfile();
		}

		if (Input.GetKeyDown(KeyCode.S))
		{
			SaveProfile();
		}
		
		if (Input.GetKeyDown(KeyCode.W))
		{
			Debug.Log("CLEARING ALL SAVED PROFILES!!!");
			// Unlike C, this clears every stored profile, not just the one held here.
			PlayerProfileManager.ClearAllProfiles();
		}
	}

	private void Update()
	{
		TestSaveSystemWithCheatKeys();
	}

	private void CreateLocalPlayerProfile()
	{
		PlayerProfile profile = PlayerProfileManager.GetPlayerProfile("profile0");
		PlayerInfo localPlayer = new PlayerInfo(profile);
		m_PlayerInfos.Add(localPlayer);
	}

	public void LoadProfile()
	{
		// This covers calls made before Start has added a player, such as from another object's
		// Awake.
		if(m_PlayerInfos.Count == 0)
		{
			Debug.LogError("LoadProfile: No player info has been setup yet, please call CreateLocalPlayerProfile");
			return;
		}

		m_PlayerInfos[0].LoadProfile();
	}

	public void SaveProfile()
	{
		if (m_PlayerInfos.Count == 0)
		{
			Debug.LogError("SaveProfile: No player info has been setup yet, please call CreateLocalPlayerProfile");
			return;
		}

		m_PlayerInfos[0].SaveProfile();
	}

	public void ClearProfile()
	{
		if (m_PlayerInfos.Count == 0)
		{
			Debug.LogError("ClearProfile: No player info has been setup yet, please call CreateLocalPlayerProfile");
			return;
		}

		m_PlayerInfos[0].ClearProfile();
	}
}

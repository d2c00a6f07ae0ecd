/*
 * Unity component with a debug cheat that makes the first player state's controller invincible.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugCheats : MonoBehaviour
{
	public void MakeMainPlayerInvincible()
	{
		GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.MakePlayerInvincible();
	}
}

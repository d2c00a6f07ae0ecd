/*
 * Persistent singleton that applies ad-network rewards. OnRewardReceived maps a product identifier
 * to a coin grant or a powerup. Coin grants are added to the main player's profile and saved, and
 * each reward kind starts its own cooldown. IsTimeForCoinReward and IsTimeForPowerupReward allow
 * another offer only after a completed level, an elapsed cooldown and while the network is
 * reachable. A granted powerup stays flagged until the next level completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;

public class UpsightRewardController : MonoBehaviour 
{
	private const string coinsRewardProduct   = "coins_reward";
	private const string magnetRewardProduct  = "magnet_reward";
	private const string shoesRewardProduct   = "shoes_reward";
	private const string gloveRewardProduct   = "glove_reward";
	private const string fumesRewardProduct   = "fumes_reward";
	private const string shieldRewardProduct  = "shield_reward";
	
 	// Variables for Coin related
	[SerializeField]
	private float timeUntilCoinReward;

	// Variables for Powerup related
	[SerializeField]
	private float timeUntilPowerupReward;
	private static UpsightRewardController instance = null;

	private Action<int> onCoinRewardReceived;
	private Action<eGameDatabasePowerups> onPowerupRewardReceived;
	private float coinRewardTime;
	private float powerupRewardTime;
	private PowerupRewardData powerupRewardData;
	/// <summary>
	/// Both flags start true, so the first offer doesn't need a finished level.
	/// </summary>
	private bool sessionPlayedForCoinReward = true;
	private bool sessionPlayedForPowerupReward = true;

	#region Reward callbacks
		
	/// <summary>
	/// Exposed as a settable property, so += on it reads, combines and writes the delegate back;
	/// any caller can also replace it with =.
	/// </summary>
	public Action<int> OnCoinRewardReceived
	{
		get { return onCoinRewardReceived; }
		set { onCoinRewardReceived = value; }
	}

	public Action<eGameDatabasePowerups> OnPowerupRewardReceived
	{
		get { return onPowerupRewardReceived; }
		set { onPowerupRewardReceived = value; }
	}
        
	#endregion
		
	public static UpsightRewardController Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake() 
	{
		// Survives scene loads, and Instance points at whichever copy woke most recently.
		DontDestroyOnLoad(gameObject);

		
		instance = this;
		powerupRewardData = new PowerupRewardData{ powerupType = eGameDatabasePowerups.powerup_fumes, isRewarded = false };
		// Starting each timer one full delay in the past makes the first reward available at once.
		// With a delay of 300, coinRewardTime is -300, so at Time.time 0.1 the elapsed 300.1 is
		// already over 300.
		coinRewardTime = -timeUntilCoinReward;
		powerupRewardTime = -timeUntilPowerupReward;
	}

	private void OnEnable()
	{
		GameMode.OnLevelComplete += OnGameEnded;
	}
	private void OnDisable()
	{
		GameMode.OnLevelComplete -= OnGameEnded;
	}

	public void RequestReward(string aRewardScope)
	{
	}

	/// <summary>
	/// A completed level since the last coin reward, an elapsed cooldown and some reachable network
	/// must all hold.
	/// </summary>
	public bool IsTimeForCoinReward()
	{
		return sessionPlayedForCoinReward && HasCoinRewardTimerElapsed() && !(Application.internetReachability == NetworkReachability.NotReachable);
	}

	public bool IsTimeForPowerupReward()
	{
		return sessionPlayedForPowerupReward && HasPowerupRewardTimerElapsed() && !(Application.internetReachability == NetworkReachability.NotReachable);
	}

	public bool IsPowerupRewarded(eGameDatabasePowerups aPowerupType)
	{
		return powerupRewardData.powerupType == aPowerupType && powerupRewardData.isRewarded;
	}
	
	private bool HasCoinRewardTimerElapsed()
	{
		return Time.time - coinRewardTime > timeUntilCoinReward;
	}

	private bool HasPowerupRewardTimerElapsed()
	{
		return Time.time - powerupRewardTime > timeUntilPowerupReward;
	}

	/// <summary>
	/// Finishing a level allows both reward kinds to be offered again and clears any granted
	/// powerup.
	/// </summary>
	private void OnGameEnded(LevelScoringData levelScoringData)
	{
		sessionPlayedForCoinReward = true;
		sessionPlayedForPowerupReward = true;
		powerupRewardData.isRewarded = false;
	}

	private void OnRewardReceived(UpsightReward aReward)
	{
        Debug.Log("Reward received: " + aReward.billboardScope + " - Amount: " + aReward.quantity + " - Product identifier: " + aReward.productIdentifier);

		// Unknown identifiers are only logged, with no timer or callback.
		switch(aReward.productIdentifier)
		{
		case coinsRewardProduct:
			HandleCoinReward(aReward.quantity);
			break;
			
		case magnetRewardProduct:
            HandlePowerupReward(eGameDatabasePowerups.powerup_magnet);
			break;
			
		case shoesRewardProduct:
			HandlePowerupReward(eGameDatabasePowerups.powerup_supershoes);
			break;
			
		case gloveRewardProduct:
			HandlePowerupReward(eGameDatabasePowerups.powerup_tranquilizer);
			break;
			
		case fumesRewardProduct:
			HandlePowerupReward(eGameDatabasePowerups.powerup_fumes);
			break;
			
		case shieldRewardProduct:
                HandlePowerupReward(eGameDatabasePowerups.powerup_shield);
			break;
			
		default:
			Debug.Log("Unknown reward");
			break;
		}
	}

	private void HandleCoinReward(int aCoinAmount)
	{
        // add coins to players balance
        if (GameManager.GetMainPlayer() != null)
        {
            PlayerProfile playerProfile = GameManager.GetMainPlayer().GetPlayerProfile();
            playerProfile.GetData().RewardCoins(aCoinAmount);
            playerProfile.SaveProfile();
        }

		coinRewardTime = Time.time;
		sessionPlayedForCoinReward = false;

		if (onCoinRewardReceived != null)
		{
			onCoinRewardReceived(aCoinAmount);
		}
	}

	/// <summary>
	/// Only one powerup is held, so a second reward replaces the first before the level ends.
	/// </summary>
	private void HandlePowerupReward(eGameDatabasePowerups aPowerup)
	{
		powerupRewardData.powerupType = aPowerup;
		powerupRewardData.isRewarded = true;
		powerupRewardTime = Time.time;
		sessionPlayedForPowerupReward = false;
		
		if (onPowerupRewardReceived != null)
		{
			onPowerupRewardReceived(aPowerup);
		}
	}
}

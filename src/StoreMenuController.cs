/*
 * Drives the store screen from the main player's profile. On Awake each upgrade button is synced
 * to that profile: it shows a price or a localized completion label, a check mark, a coin icon, an
 * icon sprite and the unlocked button art. Half a second later either the one-time coin tutorial
 * opens or a voice line plays. The five upgrade handlers pass fixed indices to
 * SelectUpgradeIfAvailable, which opens the purchase popup for upgrades not yet owned, and the
 * popup's purchase event runs the sync again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// Handles the user input for the store.
public sealed class StoreMenuController : MonoBehaviour
{       
	private const string CheckImageName = "CheckImage";
	private const string CostTextName = "CostText";
	private const string CoinImageName = "Coin";
	private const string IconImageName = "IconImage";
	
	[SerializeField]       
	private PurchasePopupController purchasePopupController;
	[SerializeField]
	private Button[] upgradeButtons;
	[SerializeField]
	private GameObject coinTutorial;
	[SerializeField]
	private SoundPlayer soundPlayer;
	[SerializeField]
	private Sprite unlockedButtonImage;
	
	[SerializeField]
	private UpgradeIconData[] upgradeIconData;
	[SerializeField]
	private UpgradeButtonData[] upgradeButtonData;
	[SerializeField]
	private Button coinRewardButton;
	
    [SerializeField]
    private int completeFontSize = 45;
    /// <summary>
    /// Localization key for the label that replaces the price on owned upgrades, looked up in the
    /// LocalizationSheet table.
    /// </summary>
    [SerializeField]
    private String keyName    = "default";

    private void Awake()
    {
        SyncUpgradeButtons();

        // record Upsight milestone event and prepare billboard if the player has internet access
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Upsight.recordMilestoneEvent("enter_shop_screen");
            Upsight.prepareBillboard("enter_shop_screen");
        }
        // Invoke finds the method by its string name, so renaming PlayAnnouncerVO silently stops
        // both the tutorial and the voice line, with no compile error.
        Invoke("PlayAnnouncerVO", 0.5f);
		
    }

    private void Start()
    {
        //Log with Adobe
        Dictionary<string, string> trackingDict = new Dictionary<string, string>();
        trackingDict.Add("viahenrydangerwarp.pageName", "Store");
        ADBMobile.TrackState("Store", trackingDict);
    }
	
	private void OnEnable()
	{
       	// Both handlers are removed in OnDisable, so a disabled store is not called by the popup's
       	// static event or by the persistent reward controller.
       	PurchasePopupController.OnUpgradePurchased += OnUpgradePurchased;
		// UpsightRewardController.Instance stays null until that controller's Awake runs, so one
		// must exist before the store is enabled.
		UpsightRewardController.Instance.OnCoinRewardReceived += OnCoinRewardReceived;
	}
	
	private void OnDisable()
	{
       	PurchasePopupController.OnUpgradePurchased -= OnUpgradePurchased;
		UpsightRewardController.Instance.OnCoinRewardReceived -= OnCoinRewardReceived;
	}
	
	private void Update()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes an open purchase popup rather than leaving the store; only a press
            // with no popup open goes back.
            if (purchasePopupController.gameObject.activeInHierarchy)
            {
                purchasePopupController.gameObject.SetActive(false);
            }
            else
            {
        	    OnBackButtonClicked();
            }
        }
	}
	
	public void OnBackButtonClicked()
    {
        // Clicks during a scene load are ignored, so a second press can't request another load.
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        // record Upsight milestone event and prepare billboard if the player has internet access
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Upsight.recordMilestoneEvent("shop_screen_back_button");
            Upsight.prepareBillboard("shop_screen_back_button");
        }
        // Restores the level select state stored before the store opened;
        // SuccessMenuController.OnStoreButtonClicked sets it to LEVEL before loading the store.
        CommonLevelSelectUIController.StartupState = CommonLevelSelectUIController.PreviousState;
		LevelManager.Instance.LoadLevel(eScene.LevelSelect);
	}

    /// <summary>
    /// Each upgrade handler passes a zero-based index (button 1 is 0, button 5 is 4), which must
    /// match the order of GameDatabase.Instance.Upgrades and the eGameDatabaseUpgrades values.
    /// </summary>
    public void OnUpgrade1Clicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }
        SelectUpgradeIfAvailable(0);
    }

    public void OnUpgrade2Clicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }
        SelectUpgradeIfAvailable(1);
    }

    public void OnUpgrade3Clicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }
        SelectUpgradeIfAvailable(2);
    }

    public void OnUpgrade4Clicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }
        SelectUpgradeIfAvailable(3);
    }

    public void OnUpgrade5Clicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }
        SelectUpgradeIfAvailable(4);
    }

    public void OnFreeCoinsClicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }
    }
	
	/// <summary>
	/// Hides the reward button once a coin reward arrives; UpsightRewardController.HandleCoinReward
	/// raises this after crediting the coins.
	/// </summary>
	private void OnCoinRewardReceived(int aCoinAmount)
	{
		coinRewardButton.gameObject.SetActive(false);
	}
	
	private void OnUpgradePurchased()
	{
		SyncUpgradeButtons();
	}

    /// <summary>
    /// Slot i is tied to GameDatabase.Instance.Upgrades[i], upgradeButtonData[i] and enum value i,
    /// so these must line up and hold at least as many entries as upgradeButtons. An upgrade counts
    /// as owned when the profile's Upgrades dictionary has a key equal to its ID.
    /// </summary>
    private void SyncUpgradeButtons()
    {
        for (int i = 0; i < upgradeButtons.Length; ++i)
        {
            UpgradeGameDatabaseEntry upgrade = GameDatabase.Instance.Upgrades[i];
            bool isLocked = upgrade.IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());
            bool alreadyUnlocked = GameManager.GetMainPlayer().GetPlayerProfile().GetData().Upgrades.ContainsKey(upgrade.ID);

            if(!alreadyUnlocked)
            {
            	upgradeButtonData[i].CostText.text = string.Format("{0}", upgrade.GetPrice().ToString());
            }
            else
            {
            	upgradeButtonData[i].CostText.text =  Localization.GetTranslation(keyName, "LocalizationSheet");
            	upgradeButtonData[i].CostText.fontSize = completeFontSize;         
            	upgradeButtonData[i].CostText.alignment = TextAnchor.MiddleCenter;
            	// Setting x to 0 centers the label in its parent, to go with the middle-center
            	// alignment set above it.
            	upgradeButtonData[i].CostText.transform.localPosition = new Vector3(0, upgradeButtonData[i].CostText.transform.localPosition.y, upgradeButtonData[i].CostText.transform.localPosition.z);
            }

            upgradeButtonData[i].CheckImage.gameObject.SetActive(alreadyUnlocked);
            // The icon lookup casts the slot index to the enum, so it finds the right icon only
            // when enum values equal slot indices.
            upgradeButtonData[i].IconImage.sprite = GetIconForUpgrade((eGameDatabaseUpgrades)i);
            upgradeButtonData[i].CoinImage.gameObject.SetActive(!alreadyUnlocked);
            
            if(alreadyUnlocked)
            {            
                upgradeButtons[i].image.sprite = unlockedButtonImage;
                // An empty SpriteState clears the highlighted, pressed and disabled sprites, so
                // with sprite swapping every state shows the unlocked image.
                upgradeButtons[i].spriteState = new SpriteState();
            }
        }
    }
	
    /// <summary>
    /// Ownership alone decides the outcome. An unowned upgrade plays the select sound and opens the
    /// popup with the index cast to eGameDatabaseUpgrades; an owned one only plays the disabled
    /// sound.
    /// </summary>
    private void SelectUpgradeIfAvailable(int upgradeIndex)
    {
        UpgradeGameDatabaseEntry upgrade = GameDatabase.Instance.Upgrades[upgradeIndex];
        bool isLocked = GameDatabase.Instance.Upgrades[upgradeIndex].IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());
        bool alreadyUnlocked = GameManager.GetMainPlayer().GetPlayerProfile().GetData().Upgrades.ContainsKey(upgrade.ID);

        if (!alreadyUnlocked)
        {
            soundPlayer.Play(eSoundTypes.Select);
            purchasePopupController.ShowPurchasePopup((eGameDatabaseUpgrades)upgradeIndex);
        }
        else
        {
            soundPlayer.Play(eSoundTypes.Disabled);
        }
    }
    
    /// <summary>
    /// Linear search for an entry whose Upgrade matches; with no match it returns null, which
    /// leaves the icon Image without a sprite.
    /// </summary>
    private Sprite GetIconForUpgrade(eGameDatabaseUpgrades upgrade)
    {
        for (int i = 0; i < upgradeIconData.Length; ++i)
        {
            if (upgradeIconData[i].Upgrade == upgrade)
            {
                return upgradeIconData[i].UpgradeIcon;
            }
        }
        return null;
    }
	
	private void PlayAnnouncerVO()
	{
		// On the first store visit the coin tutorial opens and the viewed flag is set and saved,
		// so later visits play the voice line instead.
		if(!GameManager.PlayerInfos[0].GetPlayerProfile().GetData().HasStoreTutorialBeenViewed)
		{
			coinTutorial.SetActive(true);
			GameManager.PlayerInfos[0].GetPlayerProfile().GetData().HasStoreTutorialBeenViewed=true;
            GameManager.GetMainPlayer().SaveProfile();
		}
		else
		{
			soundPlayer.Play(eSoundTypes.TutorialUseCoinsVO);
		}
	}

}

/*
 * Drives the powerup selection screen that slides in before a level starts. SyncPowerupButtons
 * rebuilds the button row from scratch: it restores the saved positions, hides every button, shows
 * one button per powerup that the selected level lists and the selected character supports,
 * cheapest first, and then shifts the shown buttons so the group stays centred on the full row.
 * Clicks and powerup reward events go through SelectPowerupIfAffordable, which toggles a powerup
 * on the main player; coin reward events only redraw the row. Clicks are ignored while the
 * inherited buttonLock is set or a level is loading, and sliding out refunds whatever was picked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PowerupSelectController : SlideableUIController
{
    private const string LockImageName = "LockImage";
    private const string CheckImageName = "CheckImage";
    private const string CostTextName = "CostText";
    private const string IconName = "Icon";

    [SerializeField]
    private CommonLevelSelectUIController commonUIController;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Sprite activePowerupButton;

    [SerializeField]
    private Sprite inactivePowerupButton;

    [SerializeField]
    private PowerupButtonData[] powerupButtonData;

    [SerializeField]
    private PowerupIconData[] powerupIconData;

    [SerializeField]
    private Color darkColor;

    [SerializeField]
    private Color lightColor;

    /// <summary>
    /// Anchored positions captured once in Awake; every sync restores these before offsetting, so
    /// shifts never build up across syncs.
    /// </summary>
    private Vector2[] originalButtonPositions;
    /// <summary>
    /// Half the mean spacing between neighbouring buttons, recomputed on every sync by
    /// CalculateAverageDistance.
    /// </summary>
    private float averageButtonDistance;
    /// <summary>
    /// Maps a visible button slot to the powerup it shows, so slot k holds the k-th cheapest
    /// enabled powerup. A sync only overwrites as many slots as it shows, so later slots keep
    /// values from an earlier sync.
    /// </summary>
    private eGameDatabasePowerups[] currentPowerupEntries;

    private void Awake()
    {
        // Allocated in Awake because Awake runs before OnEnable, and the sync that OnEnable starts
        // writes into this array and reads the saved positions.
        currentPowerupEntries = new eGameDatabasePowerups[powerupButtonData.Length];

        SaveOriginalButtonPositions();
    }

    private void OnEnable()
    {
        SyncPowerupButtons();
        // These subscriptions are paired with the removals in OnDisable, so a disabled screen
        // stops reacting to rewards.
        UpsightRewardController.Instance.OnCoinRewardReceived += OnCoinRewardReceived;
        UpsightRewardController.Instance.OnPowerupRewardReceived += OnPowerupRewardReceived;
    }

    private void OnDisable()
    {
        UpsightRewardController.Instance.OnCoinRewardReceived -= OnCoinRewardReceived;
        UpsightRewardController.Instance.OnPowerupRewardReceived -= OnPowerupRewardReceived;
    }

    public void OnSelectPowerupClicked(int index)
    {
        // The index is a button slot, resolved through the slot map built by the last sync; an
        // index at or past the button count throws.
        eGameDatabasePowerups powerupType = currentPowerupEntries[index];
        if (!buttonLock && !LevelManager.Instance.IsLoadingLevel())
        {
            SelectPowerupIfAffordable(powerupType);
        }
    }

    public void OnSelectPowerupRewardClicked(int index)
    {
        eGameDatabasePowerups powerupType = currentPowerupEntries[index];
        if(!buttonLock && !LevelManager.Instance.IsLoadingLevel())
        {
        }
    }

    public void OnPlayButtonClicked()
    {
        if (!buttonLock && !LevelManager.Instance.IsLoadingLevel())
        {
            // The scene loaded is the primary scene of GameManager.SelectedLevel, the same level
            // whose powerups fill the row.
            LevelManager.Instance.LoadLevel(GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).PrimaryScene);

            // This branch runs once per profile: the flag is set and the profile is saved right
            // away, so later plays skip the first-play sound.
            if (!GameManager.PlayerInfos[0].GetPlayerProfile().GetData().HasAnyLevelBeenPlayed)
            {
                soundPlayer.Play(eSoundTypes.FirstPlayedLevel);
                GameManager.PlayerInfos[0].GetPlayerProfile().GetData().HasAnyLevelBeenPlayed = true;
                GameManager.GetMainPlayer().SaveProfile();
            }
        }
    }

    public void ResetPowerupPurchases()
    {
        GameManager.GetMainPlayer().RefundPowerups();
    }

    public override void OnSlideInAnimationStart()
    {
        // The row is resynced before the base sets buttonLock, so it shows current purchases as it
        // slides in; clicks stay blocked until the slide-in end hook clears the lock.
        SyncPowerupButtons();
        base.OnSlideInAnimationStart();
    }

    public override void OnSlideOutBounce()
    {
        // Releases the level selection state on the shared UI controller at the bounce point of
        // the slide-out, not at its end.
        commonUIController.LevelSelectionState.Unlock();
    }

    public override void OnSlideOutAnimationEnd()
    {
        base.OnSlideOutAnimationEnd();
        // The base first clears buttonLock; then each slide-out refunds the picked powerups
        // through RefundPowerups and clears the shown description.
        ResetPowerupPurchases();
        descriptionText.text = string.Empty;
    }

    private void OnPowerupRewardReceived(eGameDatabasePowerups aPowerupType)
    {
        // A granted reward goes through the same toggle as a click; its rewarded flag lets it be
        // added even while the entry is locked.
        SelectPowerupIfAffordable(aPowerupType);
    }

    private void OnCoinRewardReceived(int aCoinAmount)
    {
        // Only redraws the row; no powerup is added or removed.
        SyncPowerupButtons();
    }
 
	private void SaveOriginalButtonPositions()
    {
        originalButtonPositions = new Vector2[powerupButtonData.Length];

        for(int i = 0; i < powerupButtonData.Length; ++i)
        {
            originalButtonPositions[i] = powerupButtonData[i].rectTransform.anchoredPosition;
        }
    }

    /// <summary>
    /// Hides every button, which SyncPowerupButtons relies on to treat all slots as free, and sets
    /// averageButtonDistance to half the mean gap between neighbours. Example: buttons at x 0, 100
    /// and 200 give gaps of 100 and 100, whose halves sum to 100, and 100 divided by 2 gives 50. It
    /// reads the current positions, so they must be reset first.
    /// </summary>
    private void CalculateAverageDistance()
    {
        float distance = 0.0f;

		for(int i = 0; i < powerupButtonData.Length; ++i)
        {
            powerupButtonData[i].Button.gameObject.SetActive(false);

			if(i + 1 < powerupButtonData.Length)
				distance += Mathf.Abs(Vector3.Distance(powerupButtonData[i+1].rectTransform.anchoredPosition, powerupButtonData[i].rectTransform.anchoredPosition))*0.5f;
			else
				distance += 0.0f;
        }

            averageButtonDistance = distance/(powerupButtonData.Length-1);
    }

    private void ResetButtonsToOriginalPosition()
    {
        for(int i = 0; i < powerupButtonData.Length; ++i)
        {
            powerupButtonData[i].rectTransform.anchoredPosition = originalButtonPositions[i];
        }
    }

    /// <summary>
    /// Moves only the first numberOfActiveButtons slots right, by averageButtonDistance for each
    /// hidden slot. Continuing the example with 2 of 3 shown: one slot is hidden, so the buttons at
    /// 0 and 100 move to 50 and 150, centred on 100 like the full row.
    /// </summary>
    private void OffsetButtons(int numberOfActiveButtons)
    {
        int numberOfOffsetButtons = powerupButtonData.Length - numberOfActiveButtons;

        for(int i = 0; i < powerupButtonData.Length; ++i)
        {
            if(i < numberOfActiveButtons)
            {
                Vector2 oldPosition = powerupButtonData[i].rectTransform.anchoredPosition;
                powerupButtonData[i].rectTransform.anchoredPosition = new Vector2(oldPosition.x + averageButtonDistance*numberOfOffsetButtons, oldPosition.y);
            }
        }
    }

    private void SyncPowerupButtons()
    {
        // Order matters: positions are restored before the spacing is measured and before the
        // buttons are hidden and refilled, so the offset comes from the original layout.
        ResetButtonsToOriginalPosition();
        CalculateAverageDistance();

        int totalButtonPressed = 0;

        List<PowerupGameDatabaseEntry> enabledPowerupEntries = new List<PowerupGameDatabaseEntry>();
        // Collects the entries the selected level lists that also support the selected character;
        // each ID string must name an eGameDatabasePowerups value or Enum.Parse throws.
        for(int i = 0; i < GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).SupportedPowerups.Length; ++i)
        {
            eGameDatabasePowerups powerupType = ConvertStringToPowerupEnum(GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).SupportedPowerups[i]);
            PowerupGameDatabaseEntry entry = GameDatabase.Instance.GetPowerup(powerupType);
            bool supported = entry.IsSupportedCharacter(GameManager.SelectedCharacter);
            if(supported)
            {
                enabledPowerupEntries.Add(entry);
            }
        }

        // Sorted by ascending price, so the cheapest powerup lands in the first slot.
        enabledPowerupEntries.Sort(delegate(PowerupGameDatabaseEntry left, PowerupGameDatabaseEntry right) { return left.GetPrice().CompareTo(right.GetPrice()); });

        for(int i = 0; i < enabledPowerupEntries.Count; ++i)
        {
            // Because every button was just hidden, the first inactive one is always slot
            // totalButtonPressed; if powerups outnumber buttons, the extra ones find no free slot
            // and are not shown.
            for(int j = 0; j < powerupButtonData.Length; ++j)
            {
                if(!powerupButtonData[j].Button.gameObject.activeSelf)
                {                
                    eGameDatabasePowerups powerupEnum = ConvertStringToPowerupEnum(enabledPowerupEntries[i].ID);
                    powerupButtonData[j].Button.gameObject.SetActive(true);
                    SyncPowerupButtonData(enabledPowerupEntries[i], j, powerupEnum);

                    currentPowerupEntries[totalButtonPressed] = (eGameDatabasePowerups)(System.Enum.Parse(typeof(eGameDatabasePowerups), enabledPowerupEntries[i].ID));

                    totalButtonPressed++;

                    break;
                }
            }
        }

        // The shift uses the count of buttons actually placed.
        OffsetButtons(totalButtonPressed);
    }

    /// <summary>
    /// Draws one slot. A bought powerup gets the check image and the active sprite, and an unbought
    /// one shows its cost. The outline is turned off and darkColor applied only when the entry is
    /// locked and not bought; every other case gets lightColor.
    /// </summary>
    private void SyncPowerupButtonData(PowerupGameDatabaseEntry powerupEntry, int powerupButtonIndex, eGameDatabasePowerups powerupType)
    {
        bool supported = powerupEntry.IsSupportedCharacter(GameManager.SelectedCharacter);
        if(supported)
        {
            bool locked = powerupEntry.IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());
            bool bought = GameManager.GetMainPlayer().Powerups.ContainsKey(powerupEntry.ID);
            bool rewarded = UpsightRewardController.Instance.IsPowerupRewarded(powerupType);

            powerupButtonData[powerupButtonIndex].CostText.text = string.Format("{0}", powerupEntry.GetPrice().ToString());
            powerupButtonData[powerupButtonIndex].CostText.gameObject.SetActive(!bought);
            powerupButtonData[powerupButtonIndex].CheckImage.gameObject.SetActive(bought);
            powerupButtonData[powerupButtonIndex].IconImage.sprite = GetIconForPowerup(powerupType);
            powerupButtonData[powerupButtonIndex].Button.image.sprite = bought ? activePowerupButton : inactivePowerupButton;

            if((locked && !bought))
            {
                powerupButtonData[powerupButtonIndex].OutlineComponent.enabled = false;
                powerupButtonData[powerupButtonIndex].CostText.color = darkColor;
                powerupButtonData[powerupButtonIndex].CheckImage.color = darkColor;
                powerupButtonData[powerupButtonIndex].IconImage.color = darkColor;
                powerupButtonData[powerupButtonIndex].Button.image.color = darkColor;
                powerupButtonData[powerupButtonIndex].CoinImage.color = darkColor;
            }
            else
            {
                powerupButtonData[powerupButtonIndex].OutlineComponent.enabled = true;
                powerupButtonData[powerupButtonIndex].CostText.color = lightColor;
                powerupButtonData[powerupButtonIndex].CheckImage.color = lightColor;
                powerupButtonData[powerupButtonIndex].IconImage.color = lightColor;
                powerupButtonData[powerupButtonIndex].Button.image.color = lightColor;
                powerupButtonData[powerupButtonIndex].CoinImage.color = lightColor;
            }
        }
    }

    /// <summary>
    /// Toggles a powerup on the main player. If it is not bought and either unlocked or rewarded,
    /// it is added, the buy sound and a character voice line play, its name and description are
    /// shown, and a tracked state is reported. If it is held and not rewarded, it is removed and
    /// the description is cleared. Otherwise, for example when locked and not rewarded, only the
    /// disabled sound plays and the description is shown, so a held rewarded powerup cannot be
    /// removed here. Every path ends in a full resync.
    /// </summary>
    private void SelectPowerupIfAffordable(eGameDatabasePowerups powerupType)
    {
        PowerupGameDatabaseEntry entry = GameDatabase.Instance.GetPowerup(powerupType);
        bool locked = entry.IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());
        bool bought = GameManager.GetMainPlayer().Powerups.ContainsKey(entry.ID);
        bool rewarded = UpsightRewardController.Instance.IsPowerupRewarded(powerupType);
        if ((!locked && !bought) || (rewarded && !bought))
        {
            GameManager.GetMainPlayer().AddPowerup(powerupType);
            soundPlayer.Play(eSoundTypes.Buy);
			if(GameManager.SelectedCharacter == eGameDatabaseCharacters.character_captainman)
				soundPlayer.Play(eSoundTypes.CMPowerupSelectVO);
			else
				soundPlayer.Play(eSoundTypes.KDPowerupSelectVO);

            descriptionText.text = string.Format("{0}: {1}", entry.LocalizedName, entry.Description);

            // The tracked context holds the powerup, level and world display names under fixed
            // keys.
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("viahenrydangerwarp.powerUpPurchased", entry.DisplayName);
            values.Add("viahenrydangerwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
            values.Add("viahenrydangerwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
            ADBMobile.TrackState("Power Up Purchase", values);
        }
        else if (GameManager.GetMainPlayer().HasPowerup(powerupType) && !rewarded)
        {
            GameManager.GetMainPlayer().RemovePowerup(powerupType);
            soundPlayer.Play(eSoundTypes.Back);
            descriptionText.text = string.Empty;
        }
        else
        {
            soundPlayer.Play(eSoundTypes.Disabled);
            descriptionText.text = string.Format("{0}: {1}", entry.LocalizedName, entry.Description);
        }

        SyncPowerupButtons();
    }

    /// <summary>
    /// Enum.Parse is case-sensitive here and throws for a string that names no value.
    /// </summary>
    private eGameDatabasePowerups ConvertStringToPowerupEnum(string powerupString)
    {
        return (eGameDatabasePowerups)System.Enum.Parse(typeof(eGameDatabasePowerups), powerupString);
    }

    /// <summary>
    /// Returns the first icon entry whose Powerup matches, or null when none does; each comparison
    /// parses that entry's stored string.
    /// </summary>
    private Sprite GetIconForPowerup(eGameDatabasePowerups powerup)
    {
        for (int i = 0; i < powerupIconData.Length; ++i)
        {
            if (powerupIconData[i].Powerup == powerup)
            {
                return powerupIconData[i].PowerupIcon;
            }
        }

        return null;
    }
}

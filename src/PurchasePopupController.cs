/*
 * Popup that shows one permanent upgrade with its icon, infographic, price and description, and
 * lets the player buy it. ShowPurchasePopup activates the popup, records the upgrade and redraws
 * it. The buy button checks availability again, buys through GameDatabase, reports a tracked
 * state, plays a sound, fires the shared static callback, saves the profile and closes. A locked
 * upgrade is shown by tinting the button, cost and coin and by swapping in an empty sprite state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PurchasePopupController : MonoBehaviour 
{
    #region Static Fields

    /// <summary>
    /// Static, so one listener is shared by every popup instance; setting the property replaces it.
    /// </summary>
    private static UpgradePurchasedCallback onUpgradePurchased;

    #endregion Static Fields

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Image infographic;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text buttonCostText;

    [SerializeField]
    private Button buyButton;

    [SerializeField]
    private Image coin;

    [SerializeField]
    private Color colorWhenTooExpensive;

    [SerializeField]
    private UpgradeIconData[] upgradeIconData;

    [SerializeField]
    private SoundPlayer soundPlayer;

    private eGameDatabaseUpgrades upgrade;

    private SpriteState defaultSpriteState;
    private SpriteState lockedSpriteState;

    #region Properties

    public static UpgradePurchasedCallback OnUpgradePurchased
    {
        get
        {
            return onUpgradePurchased;
        }
        set
        {
            onUpgradePurchased = value;
        }
    }

    #endregion Properties

    private void Awake()
    {
        // The button's configured sprite state is cached before any redraw overwrites it; the
        // empty SpriteState used when locked holds no sprites.
        defaultSpriteState = buyButton.spriteState;
        lockedSpriteState = new SpriteState();
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButtonClicked();
        }
    }

    public void ShowPurchasePopup(eGameDatabaseUpgrades upgradeID)
    {
        gameObject.SetActive(true);
        upgrade = upgradeID;
        UpdatePopupVisuals();
    }

    public void OnCloseButtonClicked()
    {
        gameObject.SetActive(false);
    }

    public void OnBuyButtonClicked()
    {
        // Only the lock state gates the purchase here; a locked upgrade just plays the disabled
        // sound and leaves the popup open.
        if(!CanBuy(GameDatabase.Instance.GetUpgrade(upgrade)))
        {
            soundPlayer.Play(eSoundTypes.Disabled);
            return;
        }

        GameDatabase.Instance.BuyUpgrade(GameManager.GetMainPlayer().GetPlayerProfile(), upgrade);

        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add("viahenrydangerwarp.upgradeName", GameDatabase.Instance.GetUpgrade(upgrade).DisplayName);
        values.Add("viahenrydangerwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
        values.Add("viahenrydangerwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
        ADBMobile.TrackState("Permanent Upgrade Purchase", values);

        soundPlayer.Play(eSoundTypes.Buy);

        // Trigger the feedback, if one is currently present.
        if (onUpgradePurchased != null)
        {
            onUpgradePurchased();
        }

        // The profile is saved only after a successful purchase, and then the popup closes itself.
        GameManager.GetMainPlayer().SaveProfile();
        OnCloseButtonClicked();
    }

    private void UpdatePopupVisuals()
    {
        UpgradeGameDatabaseEntry entry = GameDatabase.Instance.GetUpgrade(upgrade);
        titleText.text = entry.LocalizedName;
        descriptionText.text = entry.Description;
        buttonCostText.text = string.Format("{0}", entry.GetPrice().ToString());
        icon.sprite = GetIconForUpgrade(upgrade);
        infographic.sprite = GetInfographicForUpgrade(upgrade);

        if(!CanBuy(entry))
        {
            buyButton.image.color = colorWhenTooExpensive;
            buyButton.spriteState = lockedSpriteState;
            buttonCostText.color = colorWhenTooExpensive;
            coin.color = colorWhenTooExpensive;
        }
        else
        {
            buyButton.image.color = Color.white;
            buyButton.spriteState = defaultSpriteState;
            buttonCostText.color = Color.white;
            coin.color = Color.white;
        }
    }

    /// <summary>
    /// Availability depends only on IsLocked for the main player's profile; no price is compared
    /// here.
    /// </summary>
    private static bool CanBuy(UpgradeGameDatabaseEntry entry)
    {
        return !entry.IsLocked(GameManager.GetMainPlayer().GetPlayerProfile());
    }

    /// <summary>
    /// The first match wins, and null comes back when no entry lists the upgrade;
    /// GetInfographicForUpgrade does the same lookup for the infographic.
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

    private Sprite GetInfographicForUpgrade(eGameDatabaseUpgrades upgrade)
    {
        for (int i = 0; i < upgradeIconData.Length; ++i)
        {
            if (upgradeIconData[i].Upgrade == upgrade)
            {
                return upgradeIconData[i].Infographic;
            }
        }

        return null;
    }
}

/*
 * Builds a store scene by hand and drives it through its button handlers: Store sets the coin
 * balance, builds every serialized part under an inactive root and activates it once wired, and
 * the tests then read coins, saved data, the upgrade statistic and logged events. They check that
 * an affordable upgrade is charged and recorded once, that a too-dear one is refused, that Escape
 * and Back close the popup and leave, and that the coin tutorial shows only on the first visit.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static G2Scene;

/// <summary>J8 store: upgrades bought through the purchase popup.</summary>
public class StoreTests
{
    /// <summary>The Store scene: the store (updated before its hidden popup), the coin tutorial, the reward controller.</summary>
    static StoreMenuController Store(int coins)
    {
        Data.CoinsCollected = coins;
        Rewards();
        GameObject root = new GameObject("Store");
        // The root stays inactive until every field is wired, so the store and popup wake with
        // their references already set.
        root.SetActive(false);
        Transform t = root.transform;
        StoreMenuController store = root.AddComponent<StoreMenuController>();
        PurchasePopupController popup = Set(Part<PurchasePopupController>(t), "icon", Part<Image>(t), "infographic", Part<Image>(t),
            "descriptionText", Part<Text>(t), "titleText", Part<Text>(t), "buttonCostText", Part<Text>(t), "buyButton", Part<Button>(t),
            "coin", Part<Image>(t), "colorWhenTooExpensive", Color.red, "upgradeIconData", new UpgradeIconData[0], "soundPlayer", Sound(t));
        // The popup starts hidden; clicking an upgrade button is what shows it.
        popup.gameObject.SetActive(false);
        GameObject tutorial = Part<RectTransform>(t).gameObject;
        tutorial.SetActive(false);
        Set(store, "purchasePopupController", popup, "upgradeButtons", Enumerable.Range(0, 5).Select(i => Part<Button>(t)).ToArray(),
            "coinTutorial", tutorial, "soundPlayer", Sound(t), "upgradeIconData", new UpgradeIconData[0],
            "upgradeButtonData", Fill<UpgradeButtonData>(t, 5), "coinRewardButton", Part<Button>(t));
        root.SetActive(true);
        return store;
    }

    static PurchasePopupController Popup(StoreMenuController store) => Harness.Get<PurchasePopupController>(store, "purchasePopupController");

    static float Bought() => GameManager.Statistics[eStatisticType.UpgradesUnlocked.ToString()].GetData();

    [Fact]
    public void AffordableUpgradeIsBoughtOnceAndSaved()
    {
        Harness.Boot();
        StoreMenuController store = Store(600);
        UpgradeButtonData armor = Harness.Get<UpgradeButtonData[]>(store, "upgradeButtonData")[0];
        store.OnUpgrade1Clicked();
        PurchasePopupController popup = Popup(store);
        // Upgrade 1 is the armor in the first button data slot; buying it from 600 coins leaves
        // 100, so it costs 500.
        popup.OnBuyButtonClicked();

        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(100, Data.CoinsCollected);
        Assert.Equal(1f, Bought());
        SaveData saved = Saved();
        Assert.True(saved.Upgrades["upgrade_armor"]);
        Assert.Equal(100, saved.CoinsCollected);
        Assert.Equal(1f, saved.Statistics[eStatisticType.UpgradesUnlocked.ToString()].Data["upgrade_armor"]);
        Assert.True(armor.CheckImage.gameObject.activeSelf);
        Logged("TrackState Permanent Upgrade Purchase", "upgradeName=Power Armor");

        Data.CoinsCollected = 600;
        // With the armor owned, clicking it again opens no popup, and a direct BuyUpgrade neither
        // charges the 600 coins nor counts a second purchase.
        store.OnUpgrade1Clicked();
        Assert.False(popup.gameObject.activeSelf);
        GameDatabase.Instance.BuyUpgrade(GameManager.GetMainPlayer().GetPlayerProfile(), eGameDatabaseUpgrades.upgrade_armor);
        Assert.Equal(600, Data.CoinsCollected);
        Assert.Equal(1f, Bought());
        NoExceptions();
    }

    [Fact]
    public void UnaffordableUpgradeIsRefusedEscapeClosesThePopupAndBackLeaves()
    {
        Harness.Boot();
        CommonLevelSelectUIController.PreviousState = CommonLevelSelectUIController.eLevelSelectState.POWERUP;
        StoreMenuController store = Store(999);
        store.OnUpgrade3Clicked();
        PurchasePopupController popup = Popup(store);
        // 999 coins fall short of the third upgrade, so its cost is drawn in colorWhenTooExpensive
        // (red).
        Assert.Equal(Color.red, Harness.Get<Text>(popup, "buttonCostText").color);
        popup.OnBuyButtonClicked();
        // The refused purchase leaves the popup open and the coins, upgrades and statistic
        // untouched.
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(999, Data.CoinsCollected);
        Assert.Empty(Data.Upgrades);
        Assert.Equal(0f, Bought());

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFrame();
        Assert.False(popup.gameObject.activeSelf);
        Assert.False(Loading);
        // Escape only closes the popup; Back starts loading LevelSelect and carries PreviousState
        // over as its StartupState.
        store.OnBackButtonClicked();
        Assert.True(Loading);
        Assert.Equal(CommonLevelSelectUIController.eLevelSelectState.POWERUP, CommonLevelSelectUIController.StartupState);
        Assert.True(SceneLoads("LevelSelect"));
        NoExceptions();
    }

    [Fact]
    public void CoinTutorialShowsOnTheFirstVisitOnly()
    {
        Harness.Boot();
        StoreMenuController first = Store(0);
        EngineHost.RunSeconds(0.6f);
        Assert.True(Harness.Get<GameObject>(first, "coinTutorial").activeSelf);
        Assert.True(Saved().HasStoreTutorialBeenViewed);

        // DestroyImmediate removes the first store at once, so the second visit is judged on the
        // saved flag alone.
        Object.DestroyImmediate(first.gameObject);
        StoreMenuController second = Store(0);
        EngineHost.RunSeconds(0.6f);
        Assert.False(Harness.Get<GameObject>(second, "coinTutorial").activeSelf);
        NoExceptions();
    }
}

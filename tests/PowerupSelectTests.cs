/*
 * Checks the powerup panel of level select. Boosts are bought with coins, refunded when deselected
 * or when the panel is backed out of, and kept when the level is played. Each test boots the
 * harness, sets the coin balance and builds the level select scene on its powerup panel through
 * G2Scene.
 */
using UnityEngine.UI;
using Xunit;
using static eGameDatabasePowerups;
using static G2Scene;
using State = CommonLevelSelectUIController.eLevelSelectState;

/// <summary>J7 powerup select: boosts bought with coins before a level, refunded when deselected or left.</summary>
public class PowerupSelectTests
{
    /// <summary>
    /// Boots the harness, sets the coin balance before the scene is built, and returns the powerup
    /// panel.
    /// </summary>
    static PowerupSelectController Panel(int coins)
    {
        Harness.Boot();
        Data.CoinsCollected = coins;
        return LevelSelect(State.POWERUP).Panel<PowerupSelectController>();
    }

    static bool Has(eGameDatabasePowerups powerup) => GameManager.GetMainPlayer().HasPowerup(powerup);

    [Fact]
    public void BoostIsBoughtRefundedAndKeptWhenPlayLoadsTheLevel()
    {
        PowerupSelectController panel = Panel(100);
        PowerupButtonData[] buttons = Harness.Get<PowerupButtonData[]>(panel, "powerupButtonData");
        // The first two buttons show costs of 50 and 75, and the third of the five buttons is
        // hidden.
        Assert.Equal(new[] { "50", "75" }, new[] { buttons[0].CostText.text, buttons[1].CostText.text });
        Assert.False(buttons[2].Button.gameObject.activeSelf);

        // With 100 coins, buying the first boost costs 50 and leaves 50. The second costs 75, more
        // than is left, so clicking it changes nothing.
        panel.OnSelectPowerupClicked(0);
        Assert.Equal(50, Data.CoinsCollected);
        Assert.True(Has(powerup_magnet));
        Assert.True(buttons[0].CheckImage.gameObject.activeSelf);
        Assert.False(buttons[1].OutlineComponent.enabled);
        panel.OnSelectPowerupClicked(1);
        Assert.Equal(50, Data.CoinsCollected);
        Assert.False(Has(powerup_shield));
        // Clicking the bought boost again refunds it: 50 + 50 = 100.
        panel.OnSelectPowerupClicked(0);
        Assert.Equal(100, Data.CoinsCollected);
        Assert.False(Has(powerup_magnet));

        panel.OnSelectPowerupClicked(0);
        // Play starts loading the level and keeps the bought boost. The 50 coins stay spent, and
        // the start event logs one purchase.
        panel.OnPlayButtonClicked();
        Assert.True(Loading);
        Logged("TrackState Level Start", "levelNumber=Prehistory 1", "numberOfPowerUpsPurchased=1");
        Assert.True(Saved().HasAnyLevelBeenPlayed);
        Assert.True(Has(powerup_magnet));
        Assert.Equal(50, Data.CoinsCollected);
        NoExceptions();
    }

    [Fact]
    public void LeavingThePanelOrGoingToTheStoreRefundsTheBoosts()
    {
        PowerupSelectController panel = Panel(200);
        CommonLevelSelectUIController common = Harness.Get<CommonLevelSelectUIController>(panel, "commonUIController");
        panel.OnSelectPowerupClicked(0);
        panel.OnSelectPowerupClicked(1);
        // 200 - 50 - 75 = 75 after buying both.
        Assert.Equal(75, Data.CoinsCollected);
        // Back takes effect once the slide-out animation events fire. Both boosts are then
        // refunded to 200 and cleared, and the description text is emptied.
        common.OnBackButtonClicked();
        Event(panel, "OnSlideOutAnimationStart", "OnSlideOutBounce", "OnSlideOutAnimationEnd");
        Assert.Equal(State.LEVEL, common.LevelSelectionState.CurrentState);
        Assert.Equal(200, Data.CoinsCollected);
        Assert.Empty(GameManager.GetMainPlayer().Powerups);
        Assert.Equal(string.Empty, Harness.Get<Text>(panel, "descriptionText").text);

        // The shield is added directly without paying, so leaving for the store pays nothing back
        // and the coins stay at 200.
        GameManager.GetMainPlayer().AddPowerup(powerup_shield);
        common.OnStoreButtonClicked();
        Assert.Equal(200, Data.CoinsCollected);
        Assert.True(SceneLoads("Store"));
        NoExceptions();
    }
}

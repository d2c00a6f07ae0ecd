/*
 * Checks rewarded-ad grants in level select and in play: coin rewards, free powerups and what
 * happens without a grant. Rewards arrive only through Grant, which hands a free_stuff reward to
 * the ad manager's test entry point. Clicking the reward buttons or requesting a reward on its own
 * gives nothing. Scenes come from G2Scene, and the in-level test starts a real level.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static eGameDatabasePowerups;
using static G2Scene;
using State = CommonLevelSelectUIController.eLevelSelectState;

/// <summary>J26 rewarded ads: granted only by the test's own call (analytics keys are checked in the other G2 tests).</summary>
public class RewardTests
{
    /// <summary>
    /// The quantity defaults to 1, as the powerup rewards use; coin rewards pass their amount.
    /// </summary>
    static void Grant(string product, int quantity = 1)
    {
        UpsightManager.GrantRewardForTest(new UpsightReward { billboardScope = "free_stuff", productIdentifier = product, quantity = quantity });
    }

    /// <summary>
    /// Reads the common controller's private coinRewardButton field.
    /// </summary>
    static Button RewardButton(CommonLevelSelectUIController common) => Harness.Get<Button>(common, "coinRewardButton");

    [Fact]
    public void RewardButtonsGiveNothingWithoutAGrant()
    {
        Harness.Boot();
        Data.CoinsCollected = 100;
        CommonLevelSelectUIController common = LevelSelect(State.POWERUP);
        // Both reward buttons are clicked and a reward is requested, then two seconds run. Nothing
        // may change, since no grant was made.
        common.OnFreeCoinsClicked();
        common.Panel<PowerupSelectController>().OnSelectPowerupRewardClicked(0);
        UpsightRewardController.Instance.RequestReward("free_coins");
        EngineHost.RunSeconds(2);

        Assert.Equal(100, Data.CoinsCollected);
        Assert.Empty(GameManager.GetMainPlayer().Powerups);
        Assert.True(RewardButton(common).gameObject.activeSelf);
        Assert.False(UpsightRewardController.Instance.IsPowerupRewarded(powerup_fumes));

        // An unrecognised product is logged and ignored, even with a quantity of 500.
        Grant("unknown_reward", 500);
        Assert.Equal(100, Data.CoinsCollected);
        Assert.Contains("Log: Unknown reward", Harness.Log);
        NoExceptions();
    }

    [Fact]
    public void GrantedCoinRewardIsSavedAndCountedUp()
    {
        Harness.Boot();
        Data.CoinsCollected = 100;
        CommonLevelSelectUIController common = LevelSelect(State.WORLD);
        GameObject counter = new GameObject("CoinCount");
        // The counter is built inactive so that its fields are set before it wakes. On activation
        // it shows the current 100.
        counter.SetActive(false);
        Text text = Part<Text>(counter.transform);
        Animator animator = Part<Animator>(counter.transform);
        Set(counter.AddComponent<CoinCountController>(), "coinAnimator", animator, "coinText", text, "soundPlayer", Sound(counter.transform));
        counter.SetActive(true);
        Assert.Equal("100", text.text);

        // A grant of 60 gives 100 + 60 = 160. The balance is written to the save at once, the
        // reward button is hidden, and the count-up animation starts.
        Grant("coins_reward", 60);
        Assert.Equal(160, Data.CoinsCollected);
        Assert.Equal(160, Saved().CoinsCollected);
        Assert.False(RewardButton(common).gameObject.activeSelf);
        Assert.True(animator.GetBool("isCounting"));

        // Half a second in, the text shows 130, halfway from 100 to 160. After another 0.6 seconds
        // it reaches 160 and counting stops.
        EngineHost.RunFrame(0.5f);
        Assert.Equal("130", text.text);
        EngineHost.RunSeconds(0.6f);
        Assert.Equal("160", text.text);
        Assert.False(animator.GetBool("isCounting"));
        NoExceptions();
    }

    [Fact]
    public void GrantedPowerupRewardIsFreeAndKeptForTheLevel()
    {
        Harness.Boot();
        PowerupSelectController panel = LevelSelect(State.POWERUP).Panel<PowerupSelectController>();
        PlayerInfo player = GameManager.GetMainPlayer();

        // A granted powerup is chosen for the player at no cost, and the balance stays 0.
        Grant("magnet_reward");
        Assert.True(UpsightRewardController.Instance.IsPowerupRewarded(powerup_magnet));
        Assert.True(player.HasPowerup(powerup_magnet));
        Assert.Equal(0, Data.CoinsCollected);

        // Clicking its button and finishing the slide-out keeps it and still charges nothing,
        // while other boosts stay unrewarded.
        panel.OnSelectPowerupClicked(0);
        Event(panel, "OnSlideOutAnimationEnd");
        Assert.True(player.HasPowerup(powerup_magnet));
        Assert.Equal(0, Data.CoinsCollected);
        Assert.False(UpsightRewardController.Instance.IsPowerupRewarded(powerup_shield));

        // Taking the free powerup back refunds nothing.
        player.RemovePowerup(powerup_magnet);
        Assert.False(player.HasPowerup(powerup_magnet));
        Assert.Equal(0, Data.CoinsCollected);
        NoExceptions();
    }

    [Fact]
    public void AGrantedPowerupIsFreeForOneGameOnly()
    {
        GameMode gameMode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger);
        // A reward controller is added by hand after the level starts.
        Rewards();
        Grant("shield_reward");
        Assert.True(UpsightRewardController.Instance.IsPowerupRewarded(powerup_shield));

        // The pawn is moved to x = 136, and the game must reach its end animation within the
        // limit.
        LevelHarness.Player.Pawn.transform.position = new Vector3(136, 0.5f, 0);
        Assert.True(EngineHost.RunUntil(() => gameMode.GameState.StateMachine.CurrentState == eGameState.EndAnimation, 300));
        gameMode.SendMessage("GoToWaitingToPostGame");
        EngineHost.RunFrame();

        // Once the game is waiting for the post game, the shield is no longer a free reward.
        Assert.Equal(eGameState.WaitingPostGame, gameMode.GameState.StateMachine.CurrentState);
        Assert.False(UpsightRewardController.Instance.IsPowerupRewarded(powerup_shield));
        NoExceptions();
    }
}

/*
 * Drives a live game through G4 and EngineHost to check what a hit does to the player and how a
 * kill shows in the statistics. Each test starts a run and lets it settle for a moment. It then
 * spawns a hazard or calls Hit directly, and reads the result through public members, the level's
 * coin count and the Harness field reader. Coins goes through GameManager.ActiveGameMode, so it
 * can only be used after G4.Play has started a game mode.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J13 getting hit: damage to the player (armor, stun, invincibility, coins) and enemy deaths in the statistics.</summary>
public class DamageTests
{
    /// <summary>A hit as a spike or an enemy's hitbox deals it (SpikeBody: 10 damage, ID 0).</summary>
    static bool Hit(PlayerController player)
    {
        // Returns the pawn's answer to ApplyDamage. The tests read true as a hit taken, either by
        // health or by an armor charge, and false as a hit refused, as happens during
        // invincibility.
        return player.Pawn.ApplyDamage(new DamageData { Damage = 10, Direction = Vector2.left, DamageType = eDamageType.Ground, ID = 0 }, false);
    }

    static int Coins
    {
        get { return GameManager.ActiveGameMode.LevelScoring.CollectedCoinCount; }
        set { GameManager.ActiveGameMode.LevelScoring.CollectedCoinCount = value; }
    }

    [Fact]
    public void SpikeHitStunsThePlayerAndDropsCoins()
    {
        PlayerController player = G4.Play(null);
        EngineHost.RunSeconds(1.0f);
        Coins = 8;
        G4.Enemy(player.Pawn.transform.position.x + 4, eFactoryObjects.SpikeBall);

        // The spike ball is placed 4 units ahead so the running pawn meets it, and Invincible
        // turning on marks the moment the hit has landed. Holding 8 coins and dropping 5 leaves 3.
        Assert.True(EngineHost.RunUntil(() => player.Pawn.Invincible, 60));
        Assert.False(player.IsControllerActive);
        Assert.Equal(LayerMask.NameToLayer("IgnoreEnemy"), player.Pawn.gameObject.layer);
        Assert.Equal(3, Coins);
        CoinPickup[] dropped = Object.FindObjectsOfType<CoinPickup>();
        Assert.Equal(5, dropped.Length);
        // Coins dropped by a hit fly as dynamic bodies with their colliders off, so they cannot be
        // picked up at once.
        Assert.All(dropped, coin => Assert.True(coin.PickupRigidbody.bodyType == RigidbodyType2D.Dynamic && !coin.PickupCollider.enabled));

        // Another attacker's hit lands on the invincible pawn: refused.
        float health = Harness.Get<float>(player.Pawn, "currentHealth");
        Assert.False(Hit(player));
        Assert.Equal(3, Coins);
        Assert.Equal(health, Harness.Get<float>(player.Pawn, "currentHealth"));

        // One second later the stun has ended: control returns and the pawn is back on the Player
        // layer.
        EngineHost.RunSeconds(1.0f);
        Assert.True(player.IsControllerActive);
        Assert.False(player.Pawn.Invincible);
        Assert.Equal(LayerMask.NameToLayer("Player"), player.Pawn.gameObject.layer);
        Harness.AssertNoFaults();
    }

    [Theory]
    [InlineData(8, false, 3)]
    [InlineData(3, false, 0)]
    [InlineData(8, true, 6)]
    public void CoinLossIsCappedAndHalvedBySecurityPockets(int held, bool pockets, int left)
    {
        PlayerController player = pockets ? G4.Play(null, eGameDatabaseUpgrades.upgrade_securitypockets) : G4.Play(null);
        EngineHost.RunSeconds(0.5f);
        Coins = held;

        // Worked cases: 8 held without pockets loses 5 and keeps 3. 3 held loses all 3, so the
        // loss stops at what is held. 8 held with the upgrade loses 2 and keeps 6. Each lost coin
        // becomes one CoinPickup.
        Assert.True(Hit(player));
        Assert.Equal(left, Coins);
        Assert.Equal(held - left, Object.FindObjectsOfType<CoinPickup>().Length);
    }

    [Fact]
    public void ArmorChargesAbsorbHitsUntilUsedUp()
    {
        PlayerController player = G4.Play(null, eGameDatabaseUpgrades.upgrade_armor);
        EngineHost.RunSeconds(0.5f);
        Coins = 8;
        ChargingShieldIcon icon = Object.FindObjectOfType<ChargingShieldIcon>();
        Assert.Equal("3", Harness.Get<UnityEngine.UI.Text>(icon, "scoreText").text);

        // The icon's three charges are spent one per hit, counting its text down 2, 1, 0. An
        // absorbed hit keeps control and coins but still makes the pawn invincible, so the 1.1 s
        // wait lets that lapse; otherwise the next hit would be refused.
        for (int charge = 2; charge >= 0; charge--)
        {
            Assert.True(Hit(player));
            Assert.True(player.IsControllerActive);
            Assert.True(player.Pawn.Invincible);
            Assert.Equal(8, Coins);
            Assert.Equal(charge.ToString(), Harness.Get<UnityEngine.UI.Text>(icon, "scoreText").text);
            EngineHost.RunSeconds(1.1f);
        }
        Assert.False(icon.gameObject.activeSelf);
        Assert.Equal(1f, player.Pawn.DamageReceivingScale);

        // With no charges left the hit acts as an unarmored one: a stun, and 8 coins down to 3.
        Assert.True(Hit(player));
        Assert.False(player.IsControllerActive);
        Assert.Equal(3, Coins);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void EnemyDeathIsCountedByTheStatistics()
    {
        PlayerController player = G4.Play(null);
        EngineHost.RunSeconds(1.0f);
        CharacterPawn enemy = G4.Enemy(player.Pawn.transform.position.x + 2.8f);
        G4.Tap(player);
        EngineHost.RunSeconds(0.1f);
        G4.Swipe(player, new Vector2(200, 0));
        // Read before the kill so the assert checks a rise of one, whatever earlier runs left in
        // this statistic.
        float defeated = GameManager.Statistics[eStatisticType.EnemiesDefeated.ToString()].GetData();
        Assert.True(EngineHost.RunUntil(() => enemy.IsDead, 30));
        float killTime = Time.time;

        Assert.Equal(defeated + 1, GameManager.Statistics[eStatisticType.EnemiesDefeated.ToString()].GetData());
        Assert.Equal(1f, GameManager.Statistics[eStatisticType.EnemiesDefeatedInAir.ToString()].GetData());
        // The statistic holds the Time.time of the kill, read in the same frame the death was
        // seen.
        Assert.Equal(killTime, GameManager.Statistics[eStatisticType.TimeSinceEnemyDefeated.ToString()].GetData());
        Assert.Equal(1, GameManager.ActiveGameMode.LevelScoring.DefeatedEnemiesCount);

        // The airborne streak ends with the landing.
        Assert.True(EngineHost.RunUntil(() => player.Pawn.IsGrounded, 180));
        // The extra frame lets the landing reset the in-air count to 0.
        EngineHost.RunFrame();
        Assert.Equal(0f, GameManager.Statistics[eStatisticType.EnemiesDefeatedInAir.ToString()].GetData());
        Harness.AssertNoFaults();
    }
}

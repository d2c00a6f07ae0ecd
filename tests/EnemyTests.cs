using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J12 enemies and hazards: spawn nodes, AI controllers, projectiles, stomps, spikes, piñatas, fireworks.</summary>
public class EnemyTests
{
    int hits;

    void Play()
    {
        G5Scene.Play();
        PlayerController.OnDamageEvent += () => hits++;
    }

    static float PlayerX
    {
        get { return LevelHarness.Player.Pawn.transform.position.x; }
    }

    static void RunUntilPlayerAt(float x)
    {
        Assert.True(EngineHost.RunUntil(() => PlayerX >= x, 1200));
    }

    [Fact]
    public void AnEnemySpawnsNearThePlayerAndIsPooledWhenLeftBehind()
    {
        Play();
        G5Scene.Place("Flyer", 20);
        RunUntilPlayerAt(9.5f);
        Assert.Empty(Object.FindObjectsOfType<EnemyController>());

        RunUntilPlayerAt(10.5f);
        FlyingAIController ai = Object.FindObjectsOfType<FlyingAIController>().Single();
        CharacterPawn enemy = ai.Pawn;
        Assert.Equal(20, enemy.transform.position.x, 1);
        Assert.Equal(3, enemy.transform.position.y, 1);

        Assert.True(EngineHost.RunUntil(() => !enemy.gameObject.activeSelf, 1200));
        Assert.True(PlayerX - enemy.transform.position.x > 15);
        Assert.False(ai.gameObject.activeSelf);
        Assert.Null(ai.Pawn);
        Assert.Same(enemy.gameObject, FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.FlyingEnemy, true));
        Assert.Equal(0, hits);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void AnAttackAIAttacksAndHitsThePlayerInRange()
    {
        Play();
        G5Scene.Place("Attacker", 20);
        RunUntilPlayerAt(10.5f);
        CharacterPawn enemy = Object.FindObjectsOfType<AttackAIController>().Single().Pawn;
        int attacks = 0;
        enemy.OnAttackBegin += () => attacks++;

        RunUntilPlayerAt(17.5f);
        Assert.Equal(0, attacks);
        Assert.True(EngineHost.RunUntil(() => hits > 0, 600));
        Assert.True(attacks > 0);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void AShootersProjectileHitsThePlayer()
    {
        Play();
        G5Scene.Place("Shooter", 24);

        Assert.True(EngineHost.RunUntil(() => hits > 0, 600));
        Assert.True(PlayerX < 22.5f);
        EngineHost.RunFrame();
        Assert.Empty(Object.FindObjectsOfType<SimpleProjectile>());
        Harness.AssertNoFaults();
    }

    [Fact]
    public void StompingAPinataBouncesThePlayerAndBurstsItsCoins()
    {
        Play();
        G5Scene.Place("Pinata", 20);
        RunUntilPlayerAt(8.5f);
        G5Scene.Swipe(Vector2.zero);
        RunUntilPlayerAt(10.5f);
        Pinata pinata = Object.FindObjectOfType<Pinata>();
        CharacterPawn enemy = pinata.Pawn;

        Assert.True(EngineHost.RunUntil(() => enemy.IsDead, 600));
        EngineHost.RunFrame();
        Assert.True(LevelHarness.Player.Pawn.Velocity.y > 3);
        Assert.Equal(1, GameManager.Statistics[eStatisticType.HeadsJumpedOnInARow.ToString()].GetData());
        Assert.Equal(0, hits);
        Assert.Equal(10, Object.FindObjectsOfType<CoinPickup>().Length);

        EngineHost.RunSeconds(0.3f);
        Assert.All(Object.FindObjectsOfType<CoinPickup>(), coin => Assert.True(coin.PickupCollider.enabled));
        Assert.False(pinata.gameObject.activeSelf);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void APawnlessBouncePadBouncesThePlayer()
    {
        Play();
        G5Scene.Place("BouncePad", 8);

        Assert.True(EngineHost.RunUntil(() => LevelHarness.Player.Pawn.Velocity.y > 3, 300));
        Assert.InRange(PlayerX, 7, 8.5f);
        Assert.Equal(0, GameManager.Statistics[eStatisticType.HeadsJumpedOnInARow.ToString()].GetData());
        Harness.AssertNoFaults();
    }

    [Fact]
    public void SpikesHurtThePlayer()
    {
        Play();
        G5Scene.Place("Spikes", 8);

        Assert.True(EngineHost.RunUntil(() => hits > 0, 300));
        Assert.True(PlayerX < 8);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void EveryFireworkOfAPoolLaunchesWhenTouchedAndExplodes()
    {
        Play();
        G5Scene.Place("Firework", 8);
        G5Scene.Place("Firework", 22);
        RunUntilPlayerAt(10.5f);
        Firework first = Object.FindObjectOfType<Firework>();
        Assert.True(first.transform.position.y > 0.5f);
        Assert.True(EngineHost.RunUntil(() => !first.gameObject.activeSelf, 120));

        RunUntilPlayerAt(21);
        Assert.Same(first, Object.FindObjectOfType<Firework>());
        Assert.Equal(0, first.transform.position.y, 1);
        RunUntilPlayerAt(24.5f);
        Assert.True(first.transform.position.y > 0.5f);
        Assert.True(EngineHost.RunUntil(() => !first.gameObject.activeSelf, 120));
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ACatapultLaunchesThePlayerFromItsOrigin()
    {
        Play();
        G5Scene.Place("Catapult", 8);

        Assert.True(EngineHost.RunUntil(() => LevelHarness.Player.Pawn.Velocity.y > 3, 300));
        Assert.InRange(PlayerX, 8, 8.5f);
        Assert.True(LevelHarness.Player.Pawn.Velocity.x > 8);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ABezierNodeSlidesItsPawnInBeforeItsControllerTakesOver()
    {
        Play();
        G5Scene.Place("Slider", 20);
        RunUntilPlayerAt(10.5f);
        CharacterPawn enemy = Object.FindObjectsOfType<CharacterPawn>().Single(p => p.IsEnemy);
        Assert.Null(enemy.PawnController);

        EngineHost.RunSeconds(0.6f);
        Assert.Equal(22, enemy.transform.position.x, 1);
        Assert.IsType<IdleAIController>(enemy.PawnController);
        Harness.AssertNoFaults();
    }

    [Theory]
    [InlineData("Walker", true)]
    [InlineData("Pacer", true)]
    [InlineData("Flyer", true)]
    [InlineData("Jumper", true)]
    [InlineData("Attacker", false)]
    public void EachAIControllerDrivesItsPawn(string node, bool moves)
    {
        Play();
        Vector3 start = G5Scene.Place(node, 30).transform.position;
        RunUntilPlayerAt(20.5f);
        Transform enemy = Object.FindObjectsOfType<EnemyController>().Single().Pawn.transform;
        float moved = 0, lowest = start.y;
        for (int i = 0; i < 36; i++)
        {
            EngineHost.RunFrame();
            moved = Mathf.Max(moved, Mathf.Abs(enemy.position.x - start.x), enemy.position.y - start.y);
            lowest = Mathf.Min(lowest, enemy.position.y);
        }

        Assert.Equal(moves, moved > 0.3f);
        Assert.True(lowest > start.y - 0.1f);
        Harness.AssertNoFaults();
    }
}

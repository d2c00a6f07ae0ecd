/*
 * Runs the G5 test scene with the player advancing along x, places named nodes at x positions, and
 * waits for the player to reach given x values to check spawning, pooling and each hazard's
 * effect. Play starts the scene and counts each damage event the player raises into hits, which
 * most tests expect to stay at zero. RunUntilPlayerAt turns a distance into a wait with a step
 * limit, so a stalled player fails the assert instead of hanging. Checks read public members, the
 * statistics, and private fields through Harness.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>J12 enemies and hazards: spawn nodes, AI controllers, projectiles, stomps, spikes, piñatas, fireworks, warp doors, trigger events.</summary>
public class EnemyTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts this count at zero.
    /// </summary>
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
        // At 9.5 the node at 20 has not spawned yet, and by 10.5 it has, so the spawn happens
        // while the player is between those two points.
        Assert.Empty(Object.FindObjectsOfType<EnemyController>());

        RunUntilPlayerAt(10.5f);
        FlyingAIController ai = Object.FindObjectsOfType<FlyingAIController>().Single();
        CharacterPawn enemy = ai.Pawn;
        Assert.Equal(20, enemy.transform.position.x, 1);
        Assert.Equal(3, enemy.transform.position.y, 1);

        // The enemy is deactivated once the player has left it more than 15 units behind. Its
        // controller is also deactivated and drops its pawn.
        Assert.True(EngineHost.RunUntil(() => !enemy.gameObject.activeSelf, 1200));
        Assert.True(PlayerX - enemy.transform.position.x > 15);
        Assert.False(ai.gameObject.activeSelf);
        Assert.Null(ai.Pawn);
        // Asking the factory for a FlyingEnemy then returns that same object, so the spawned enemy
        // came from the pool and went back to it.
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

        // Up to 17.4, which is 2.6 units short of the attacker, no attack has begun; the hit comes
        // after that.
        RunUntilPlayerAt(17.4f);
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
        // The hit lands before the player reaches 22.5, so it comes from the projectile and not
        // from contact with the shooter at 24.
        Assert.True(PlayerX < 22.5f);
        // The bullet's own damage (10 of the player's 100), not a kill.
        Assert.False(LevelHarness.Player.Pawn.IsDead);
        Assert.Equal(90f, Harness.Get<float>(LevelHarness.Player.Pawn, "currentHealth"));
        EngineHost.RunFrame();
        // One frame after the hit, no projectile is left.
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
        // Two frames let the stomp's bounce show in the velocity.
        EngineHost.RunFrames(2);
        Assert.True(LevelHarness.Player.Pawn.Velocity.y > 3);
        Assert.Equal(1, GameManager.Statistics[eStatisticType.HeadsJumpedOnInARow.ToString()].GetData());
        Assert.Equal(0, hits);
        Assert.Equal(10, Object.FindObjectsOfType<CoinPickup>().Length);

        EngineHost.RunSeconds(0.3f);
        // The burst makes 10 coins, and after 0.3 s each one has its collider on, unlike the coins
        // a hit drops.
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
        // A bounce pad has no pawn, so the bounce does not count as a head jumped on.
        Assert.Equal(0, GameManager.Statistics[eStatisticType.HeadsJumpedOnInARow.ToString()].GetData());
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
        // Both nodes hand out the one pooled firework. After it exploded at the first node it is
        // reused at 22, back on the ground before the player touches it.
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
        // The launch happens within half a unit past the catapult's x of 8, with a forward speed
        // over 8.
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
        // While the pawn is sliding in, it has no controller.
        Assert.Null(enemy.PawnController);

        EngineHost.RunSeconds(0.6f);
        // After 0.6 s the pawn has reached 22, two units past the node, and an IdleAIController
        // has taken over.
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
            // Over 36 frames, moved keeps the largest horizontal distance or rise from the node's
            // spot, and lowest keeps the lowest height seen. No pawn may sink more than 0.1 below
            // its start, and only the attacker stays within 0.3.
            moved = Mathf.Max(moved, Mathf.Abs(enemy.position.x - start.x), enemy.position.y - start.y);
            lowest = Mathf.Min(lowest, enemy.position.y);
        }

        Assert.Equal(moves, moved > 0.3f);
        Assert.True(lowest > start.y - 0.1f);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void AWarpDoorOpensForThePlayerAndWarpsItToTheExitOfItsNode()
    {
        Play();
        // The first door is raised 3 units so the player passes beneath it without touching it.
        G5Scene.Place("WarpDoor", 8).transform.position += Vector3.up * 3;
        G5Scene.Place("WarpDoor", 20);
        RunUntilPlayerAt(5.5f);
        Animator raised = Object.FindObjectOfType<WarpDoor>().DoorAnimator;
        Assert.True(raised.GetBool("isOpen"));

        // The player passed below the raised door: it closes a second after opening.
        RunUntilPlayerAt(14);
        Assert.False(raised.GetBool("isOpen"));
        WarpDoor door = Object.FindObjectsOfType<WarpDoor>().Single(d => d.transform.position.x == 20);
        Assert.False(door.DoorAnimator.GetBool("isOpen"));
        RunUntilPlayerAt(17);
        Assert.True(door.DoorAnimator.GetBool("isOpen"));

        // Touching it moves the player to the exit node plus the door's spawn offset, where the portal effect plays.
        Assert.True(EngineHost.RunUntil(() => PlayerX > 50, 120));
        // The player lands at 61.5, and the portal effect plays at the same x.
        Assert.Equal(61.5f, PlayerX, 1);
        Assert.Equal(61.5f, Object.FindObjectOfType<Effect>().transform.position.x, 1);
        EngineHost.RunSeconds(1.5f);
        // 1.5 s after the warp, the door at 20 still reads open.
        Assert.True(door.DoorAnimator.GetBool("isOpen"));
        Assert.Equal(0, hits);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ASwitchFiresItsKillZoneOnceAndTheSpikeballInsideDiesLaunched()
    {
        Play();
        GameObject zone = G5Scene.Place("KillZone", 14);
        UnityEvent onSwitch = Harness.Get<UnityEvent>(zone.GetComponentInChildren<EventTrigger>(), "onEvent");
        int switched = 0;
        onSwitch.AddListener(() => switched++);
        // The counter and DestroyAll are added as listeners so the test sees the switch fire and
        // the zone clear what is inside it.
        onSwitch.AddListener(zone.GetComponent<DestroyAllInTrigger>().DestroyAll);
        CharacterPawn ball = zone.GetComponentInChildren<CharacterPawn>();
        Transform skin = ball.transform.Find("Skin"), badge = ball.transform.Find("Badge");
        RunUntilPlayerAt(6.5f);
        Assert.False(ball.IsDead);
        Assert.True(skin.gameObject.activeSelf);

        RunUntilPlayerAt(8.5f);
        Assert.Equal(1, switched);
        Assert.True(ball.IsDead);
        // Dying launched means an upward speed over 4, gravity scaled to 0.3 and the skin hidden.
        // The effect plays at the zone's x of 14, and the badge is detached from the ball.
        Assert.True(ball.Velocity.y > 4);
        Assert.Equal(0.3f, ball.GravityScale);
        Assert.False(skin.gameObject.activeSelf);
        Assert.Equal(14, Object.FindObjectOfType<Effect>().transform.position.x);
        Assert.Null(badge.parent);
        Assert.Equal(0, hits);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void APlayerNotHitRecentlyEventIgnoresTheInvinciblePlayerThenFiresOnce()
    {
        LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger, null, eGameDatabaseUpgrades.upgrade_armor);
        G5Scene.Place("Spikes", 7);
        // The spikes at 7 hit the armored player, whose charge takes the hit and leaves it
        // invincible, so the event at 9 does not fire and the one at 20 fires once.
        int[] fired = new int[2];
        for (int i = 0; i < 2; i++)
        {
            // A copy is made on each pass because the for variable is a single variable shared by
            // every pass; without the copy, each listener would see its final value, 2.
            int n = i;
            Harness.Get<UnityEvent>(G5Scene.Place("NotHit", 9 + 11 * i).GetComponent<PlayerNotHitRecentlyEvent>(), "onEventCompleted").AddListener(() => fired[n]++);
        }

        RunUntilPlayerAt(22);
        Assert.Equal(new[] { 0, 1 }, fired);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ATileChunkEventFiresOnceOutsideABossBattle()
    {
        Play();
        TilechunkEvent chunk = new GameObject("Chunk").AddComponent<TilechunkEvent>();
        int entered = 0, exited = 0, announced = 0;
        chunk.OnEnabled.AddListener(() => entered++);
        chunk.OnDisabled.AddListener(() => exited++);
        TilechunkEvent.OnTileChunkEnabled += c => announced += c == chunk ? 1 : 0;
        // Two rounds of camera enter and exit still give one of each, and the static announcement
        // counts only this chunk.
        for (int i = 0; i < 2; i++)
        {
            chunk.OnCameraEnterEvent();
            chunk.OnCameraExitEvent();
        }

        Assert.Equal(new[] { 1, 1, 1 }, new[] { entered, exited, announced });
    }
}

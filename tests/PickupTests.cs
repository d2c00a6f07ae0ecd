/*
 * Drives the player through the test level and checks what each kind of pickup does once touched:
 * coins and timers, boost pickups that only work when the boost was chosen, and each boost's
 * lifetime, effects and reuse. Each test starts a level through G5Scene.Play, drops scene objects
 * in the player's path with G5Scene.Place, advances the engine with EngineHost and asserts on the
 * game state. PickUp and AssertEnded wrap the common start and end of a boost. PickUp covers
 * collection and the icon being parented under the icon controller's Start child. AssertEnded
 * covers the boost and icon being deactivated and the type leaving the player's active list. Every
 * test ends by checking that the harness recorded no faults.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>J11 pickups and boosts, collected by the running player in the test level.</summary>
public class PickupTests
{
    [Fact]
    public void ACoinAndATimerAreCollectedOnTouch()
    {
        // No boosts are chosen, so only the coin and the timer matter here.
        GameMode mode = G5Scene.Play();
        // The coin comes from the factory pool rather than the scene copy, so the test can later
        // check that collecting it hands it back to that pool.
        GameObject coin = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.CoinPickup, true);
        coin.transform.position = new Vector3(4, 0.5f, 0);
        GameObject timer = G5Scene.Place("TimerPickup", 6);
        // Read before running so the later check can allow for elapsed time: with 60 seconds left,
        // the expected value is 60 - 1.5 + 15 = 73.5.
        float timeLeft = mode.GameState.Timer.TimeLeft;

        EngineHost.RunSeconds(1.5f);

        Assert.Equal(1, mode.LevelScoring.CollectedCoinCount);
        // Collection also feeds the shared statistics, which are keyed by the enum name as a
        // string.
        Assert.Equal(1, GameManager.Statistics[eStatisticType.CoinCount.ToString()].GetData());
        Assert.False(coin.activeSelf);
        // Requesting again returns the same deactivated coin, so collection returned it to the
        // pool instead of destroying it.
        Assert.Same(coin, FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.CoinPickup, true));
        // The timer is a scene object and gets destroyed. The == comparison uses Unity's
        // overloaded null check, which is true for destroyed objects where Assert.Null would not
        // see it.
        Assert.True(timer == null);
        // Compared to one decimal place, since frame steps make the elapsed time inexact.
        Assert.Equal(timeLeft - 1.5f + 15f, mode.GameState.Timer.TimeLeft, 1);
        Assert.Equal(15, GameManager.Statistics[eStatisticType.TimeCollected.ToString()].GetData());

        // The pickups' one-shot effects go back to their pool once their particles stop.
        EngineHost.RunSeconds(0.5f);
        Assert.Empty(Object.FindObjectsOfType<Effect>());
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ABoostIsCollectedOnlyWhenChosenForTheLevelAndNotAlreadyActive()
    {
        G5Scene.Play();
        GameObject notChosen = G5Scene.Place("SuperShoesPickup", 6);
        // The boost was not chosen for this level, so running past x = 8 must leave it
        // uncollected.
        Assert.True(EngineHost.RunUntil(() => LevelHarness.Player.Pawn.transform.position.x > 8));

        // An unchosen boost pickup has its box collider turned off.
        Assert.False(notChosen.GetComponent<BoxCollider2D>().enabled);
        Assert.Empty(LevelHarness.Player.ActivePowerups);

        // The two new pickups are only two units apart, so the second is touched while the boost
        // from the first is still running.
        GameManager.GetMainPlayer().Powerups.Add("powerup_supershoes", true);
        GameObject first = G5Scene.Place("SuperShoesPickup", 12);
        GameObject second = G5Scene.Place("SuperShoesPickup", 14);
        Assert.True(EngineHost.RunUntil(() => LevelHarness.Player.Pawn.transform.position.x > 16));

        // The first pickup is consumed and destroyed.
        Assert.True(first == null);
        // The second stays in place and active because the same boost is already running, and the
        // active list holds one entry, not two.
        Assert.True(second != null && second.activeSelf);
        Assert.Equal(new[] { eGameDatabasePowerups.powerup_supershoes }, LevelHarness.Player.ActivePowerups);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void SuperShoesEndAfterTheirLifetimeAndCanBeCollectedAgain()
    {
        // Passing the boost id chooses it for the level before its pickup is placed.
        G5Scene.Play("powerup_supershoes");
        SuperShoes shoes = PickUp<SuperShoes>("SuperShoesPickup", 6);

        // The boost is expected to have ended within 2.1 seconds of pickup.
        EngineHost.RunSeconds(2.1f);
        AssertEnded(shoes, eGameDatabasePowerups.powerup_supershoes);

        // Placed far ahead at x = 30. The boost comes back as the very same component, so it is
        // reused rather than rebuilt.
        Assert.Same(shoes, PickUp<SuperShoes>("SuperShoesPickup", 30));
        Harness.AssertNoFaults();
    }

    [Fact]
    public void AMagnetPullsCoinsInUntilItsLifetimeEndsAndAgainWhenPickedUpAgain()
    {
        GameMode mode = G5Scene.Play("powerup_magnet");
        Magnet magnet = PickUp<Magnet>("MagnetPickup", 6);
        foreach (float x in new[] { 12f, 14f, 16f })
        {
            // Placed at height 3, so collecting these coins depends on the magnet pulling them in.
            FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.CoinPickup, true).transform.position = new Vector3(x, 3, 0);
        }

        EngineHost.RunSeconds(2);
        Assert.Equal(3, mode.LevelScoring.CollectedCoinCount);

        // Seven more seconds take the total past the magnet's lifetime.
        EngineHost.RunSeconds(7);
        AssertEnded(magnet, eGameDatabasePowerups.powerup_magnet);

        // The pooled magnet, picked up again, runs its full lifetime too.
        float playerX = LevelHarness.Player.Pawn.transform.position.x;
        Assert.Same(magnet, PickUp<Magnet>("MagnetPickup", playerX + 4));
        FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.CoinPickup, true).transform.position = new Vector3(playerX + 10, 3, 0);
        EngineHost.RunSeconds(2);

        // One more coin: 3 + 1 = 4.
        Assert.Equal(4, mode.LevelScoring.CollectedCoinCount);
        // Still running two seconds into its second pickup, so its lifetime was restarted.
        Assert.True(magnet.gameObject.activeSelf);
        Assert.Contains(eGameDatabasePowerups.powerup_magnet, LevelHarness.Player.ActivePowerups);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void AMagnetThatEndsDuringASlideIsFullSizeWhenPickedUpAgain()
    {
        G5Scene.Play("powerup_magnet");
        Magnet magnet = PickUp<Magnet>("MagnetPickup", 6);
        // The scale at first pickup is the size the re-collected magnet must return to.
        Vector3 scale = magnet.transform.localScale;
        // At 7.6 seconds the magnet is close to its end, so a slide started now is still going
        // when the magnet ends.
        EngineHost.RunSeconds(7.6f);
        // A downward swipe starts a slide.
        G5Scene.Swipe(new Vector2(0, -200));
        // RunUntil returns false if its limit passes first, which fails the test.
        Assert.True(EngineHost.RunUntil(() => !magnet.gameObject.activeSelf, 60));
        Assert.True(LevelHarness.Player.Pawn.IsSliding);

        // The slide is waited out so that the second pickup is collected outside a slide.
        Assert.True(EngineHost.RunUntil(() => !LevelHarness.Player.Pawn.IsSliding, 120));
        Assert.Same(magnet, PickUp<Magnet>("MagnetPickup", LevelHarness.Player.Pawn.transform.position.x + 4));
        // One frame lets the re-enabled magnet apply its scale.
        EngineHost.RunFrame();
        Assert.Equal(scale, magnet.transform.localScale);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ABoostPickupGreyedOutLooksCollectableWhenActivatedAgain()
    {
        G5Scene.Play();
        GameObject pickup = G5Scene.Place("SuperShoesPickup", 30);
        SpriteRenderer sprite = pickup.GetComponent<SpriteRenderer>(), sparkle = pickup.transform.Find("Sparkle").GetComponent<SpriteRenderer>();
        Material grey = Harness.Get<Material>(pickup.GetComponent<SuperShoesPickup>(), "grayscaleMaterial");
        // With no boost chosen, the pickup uses the material held in its private grayscaleMaterial
        // field and hides its sparkle.
        Assert.Same(grey, sprite.material);
        Assert.False(sparkle.enabled);

        GameManager.GetMainPlayer().Powerups.Add("powerup_supershoes", true);
        // Toggling the object off and on reruns its enable logic, which now finds the boost chosen
        // and restores the normal material and the sparkle.
        pickup.SetActive(false);
        pickup.SetActive(true);
        Assert.NotSame(grey, sprite.material);
        Assert.True(sparkle.enabled);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void SpiderFumesSlowTimeAndTheMixerUntilTheyWearOff()
    {
        G5Scene.Play("powerup_fumes");
        LizardAndSpiderFumes fumes = PickUp<LizardAndSpiderFumes>("LizardAndSpiderFumesPickup", 6);
        // The mixer is reached through the master sound group so that its active snapshot can be
        // checked.
        UnityEngine.Audio.AudioMixer mixer = SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Master).MixerGroup.audioMixer;

        // One frame lets the fumes apply their slowdown.
        EngineHost.RunFrame();
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal("SlowedDown", mixer.ActiveSnapshot.name);

        // Once the fumes end, the time scale and the mixer snapshot both return to their defaults.
        Assert.True(EngineHost.RunUntil(() => !fumes.gameObject.activeSelf, 600));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Default", mixer.ActiveSnapshot.name);
        AssertEnded(fumes, eGameDatabasePowerups.powerup_fumes);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void AChargingShieldBlocksHitsAndStrikesWhatItTouches()
    {
        G5Scene.Play("powerup_shield");
        int hits = 0;
        // Counts every damage event raised while the shield runs.
        PlayerController.OnDamageEvent += () => hits++;
        ChargingShield shield = PickUp<ChargingShield>("ChargingShieldPickup", 6);
        // The spikes are moved to x = 12 at an explicit height after placement.
        G5Scene.Place("Spikes", 12).transform.position = new Vector3(12, 1.9f, 0);
        G5Scene.Place("Attacker", 20);

        // Running past x = 24 passes both the spikes and the attacker.
        Assert.True(EngineHost.RunUntil(() => LevelHarness.Player.Pawn.transform.position.x > 24));
        Assert.Equal(0, hits);
        // Single throws unless exactly one enemy pawn exists, so this also checks that the
        // attacker is the only enemy.
        Assert.True(Object.FindObjectsOfType<CharacterPawn>().Single(p => p.IsEnemy).IsDead);

        // Three more seconds take the shield past its end.
        EngineHost.RunSeconds(3);
        AssertEnded(shield, eGameDatabasePowerups.powerup_shield);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ADartGloveThrowsItsDartsOnAttacksThenEnds()
    {
        G5Scene.Play("powerup_tranquilizer");
        DartGlove glove = PickUp<DartGlove>("DartGlovePickup", 6);

        // A horizontal swipe of 400 with no vertical part.
        G5Scene.Swipe(new Vector2(400, 0));
        EngineHost.RunSeconds(1.1f);

        // Four projectiles exist 1.1 seconds after the swipe, and the glove has already ended by
        // then.
        Assert.Equal(4, Object.FindObjectsOfType<SimpleProjectile>().Length);
        AssertEnded(glove, eGameDatabasePowerups.powerup_tranquilizer);
        Harness.AssertNoFaults();
    }

    /// <summary>Places the boost's pickup in the player's path, runs until it is collected and returns the boost on the pawn.</summary>
    static T PickUp<T>(string pickup, float x) where T : Powerup
    {
        GameObject placed = G5Scene.Place(pickup, x);
        // Unity's null check turns true once the collected pickup is destroyed. The second
        // argument bounds the wait.
        Assert.True(EngineHost.RunUntil(() => placed == null, 600));
        T boost = LevelHarness.Player.Pawn.GetComponentInChildren<T>();
        // While the boost runs, its icon must sit under the Start child of the icon controller.
        Assert.Same(PowerupIconController.Instance.transform.Find("Start"), boost.Icon.transform.parent);
        return boost;
    }

    /// <summary>
    /// Ending means the boost and its icon are both inactive, the icon is detached from any parent,
    /// and the player's active list no longer holds the type.
    /// </summary>
    static void AssertEnded(Powerup boost, eGameDatabasePowerups type)
    {
        Assert.False(boost.gameObject.activeSelf);
        Assert.False(boost.Icon.gameObject.activeSelf);
        Assert.Null(boost.Icon.transform.parent);
        Assert.DoesNotContain(type, LevelHarness.Player.ActivePowerups);
    }
}

/// <summary>The objects of tests/Resources/G5/Scene.json, placed in the test level as a scene holds them.</summary>
static class G5Scene
{
    /// <summary>Plays the test level with Kid Danger, the given boosts chosen for it.</summary>
    public static GameMode Play(params string[] powerups)
    {
        // Every G5 test uses this level and character. The given boosts are added to the main
        // player's chosen list after the level has started.
        GameMode mode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger);
        foreach (string powerup in powerups)
        {
            GameManager.GetMainPlayer().Powerups.Add(powerup, true);
        }
        return mode;
    }

    /// <summary>Activates a copy of the named scene object at x.</summary>
    public static GameObject Place(string name, float x)
    {
        // Each call instantiates a whole new copy of the Scene resource and takes the named child
        // from it. A name that is not found makes Find return null, and the .gameObject access
        // then throws.
        GameObject placed = Object.Instantiate(Resources.Load<GameObject>("G5/Scene")).transform.Find(name).gameObject;
        // Only x changes; the y from the scene object is kept and z is set to 0.
        placed.transform.position = new Vector3(x, placed.transform.position.y, 0);
        placed.SetActive(true);
        return placed;
    }

    /// <summary>A touch on the player's input: a tap for a zero delta, else a swipe.</summary>
    public static void Swipe(Vector2 delta)
    {
        // The touch goes straight to the input component's pointer handlers, not through an event
        // system.
        var input = LevelHarness.Player.GetComponent<ContactInput>();
        ((IPointerDownHandler)input).OnPointerDown(new PointerEventData { position = new Vector2(500, 500) });
        // Without a drag, down and up at the same point form a tap.
        if (delta != Vector2.zero)
        {
            ((IDragHandler)input).OnDrag(new PointerEventData { position = new Vector2(500, 500) + delta, delta = delta });
        }
        ((IPointerUpHandler)input).OnPointerUp(new PointerEventData { position = new Vector2(500, 500) + delta });
    }
}

/*
 * G4 starts the first prehistory level as Kid Danger, with upgrades bought and an optional hook on
 * the player's spawn, and feeds touches to ContactInput through its pointer interfaces.
 * ControlsTests drive the player through it: taps and swipes go into ContactInput, and each test
 * reads the private state machine through G4.State and checks the pawn's position, size and
 * grounding. Box and Enemy add level geometry and foes next to the running pawn.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// G4's start of a level (tests/Resources/Scenes/Level.json) with upgrades bought before it loads and a hook on
/// the player's spawn, and touches delivered to ContactInput as the event system delivers them.
/// </summary>
static class G4
{
    /// <summary>
    /// Every touch starts here; a swipe ends at this point plus its offset.
    /// </summary>
    static readonly Vector2 Center = new Vector2(960, 540);

    /// <summary>Boots, buys the upgrades, loads the level and runs it to InProgress; returns the player's controller.</summary>
    public static PlayerController Play(Action<GameObject> onPlayerSpawn, params eGameDatabaseUpgrades[] bought)
    {
        // With no hook, build stays null and the level is built unchanged.
        Action<LevelInfo> build = null;
        if (onPlayerSpawn != null)
        {
            // The hook runs on SpawnNode's OnSpawnComplete and gets only the spawned pawn; the
            // node is dropped.
            build = level => level.GetComponentInChildren<SpawnNode>().OnSpawnComplete += (pawn, node) => onPlayerSpawn(pawn);
        }
        LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger, build, bought);
        return LevelHarness.Player;
    }

    /// <summary>A finger down for one frame, then up.</summary>
    public static void Tap(PlayerController player)
    {
        ContactInput input = player.GetComponent<ContactInput>();
        ((IPointerDownHandler)input).OnPointerDown(Pointer(Center, Vector2.zero));
        // One frame between down and up, so input sees a touch that lasted one frame.
        EngineHost.RunFrame();
        ((IPointerUpHandler)input).OnPointerUp(Pointer(Center, Vector2.zero));
    }

    /// <summary>A finger down, dragged by <paramref name="pixels"/> on the next frame, then lifted.</summary>
    public static void Swipe(PlayerController player, Vector2 pixels)
    {
        // The finger goes down, one frame runs, then begin drag, up and end drag arrive together,
        // with the whole offset sent as the drag's delta. No frame runs between the last three, so
        // the swipe is first seen as the touch ends.
        ContactInput input = player.GetComponent<ContactInput>();
        ((IPointerDownHandler)input).OnPointerDown(Pointer(Center, Vector2.zero));
        EngineHost.RunFrame();
        ((IBeginDragHandler)input).OnBeginDrag(Pointer(Center + pixels, pixels));
        ((IPointerUpHandler)input).OnPointerUp(Pointer(Center + pixels, Vector2.zero));
        ((IEndDragHandler)input).OnEndDrag(Pointer(Center + pixels, Vector2.zero));
    }

    static PointerEventData Pointer(Vector2 position, Vector2 delta)
    {
        // Every pointer uses id 0, so down, drag and up all belong to the same finger.
        return new PointerEventData { pointerId = 0, position = position, delta = delta };
    }

    /// <summary>A solid box of the level (Default layer).</summary>
    public static GameObject Box(float x, float y, float width, float height)
    {
        // No layer is set, so the box stays on the Default layer and collides as level ground.
        GameObject box = new GameObject("Box");
        box.transform.position = new Vector3(x, y, 0);
        box.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return box;
    }

    /// <summary>An enemy from the factory, standing on the ground at <paramref name="x"/>.</summary>
    public static CharacterPawn Enemy(float x, eFactoryObjects type = eFactoryObjects.GroundEnemy)
    {
        GameObject enemy = FactoryDatabase.Instance.RequestObjectFromFactory(type, true);
        // y 0 puts the enemy at ground height next to the running pawn.
        enemy.transform.position = new Vector3(x, 0, 0);
        return enemy.GetComponent<CharacterPawn>();
    }

    public static eState State(PlayerController player)
    {
        // Reads the private fsm field, because the controller's state is not exposed.
        return Harness.Get<FiniteStateMachine<eState>>(player, "fsm").CurrentState;
    }
}

/// <summary>J10 player controls: touches -> ContactInput -> PlayerController's queue and state machine -> the pawn.</summary>
public class ControlsTests
{
    [Fact]
    public void TapJumpsAndThePawnLandsAgain()
    {
        PlayerController player = G4.Play(null);
        // Half a second lets the pawn land on the ground after spawning.
        EngineHost.RunSeconds(0.5f);
        Assert.True(player.Pawn.IsGrounded);
        int landings = 0;
        // Counts landings, so the check below sees exactly one for one jump.
        PlayerController.OnPlayerLanded += () => landings++;

        G4.Tap(player);
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(eState.Jumping, G4.State(player));
        Assert.False(player.Pawn.IsGrounded);
        Assert.True(player.Pawn.transform.position.y > 0.5f);

        Assert.True(EngineHost.RunUntil(() => player.Pawn.IsGrounded, 180));
        // The state changes back to Running a frame after the pawn is grounded.
        EngineHost.RunFrame();
        Assert.Equal(eState.Running, G4.State(player));
        Assert.Equal(1, landings);
        Harness.AssertNoFaults();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SecondTapInTheAirJumpsOnlyWithJetBoots(bool jetBoots)
    {
        // The jet boots are bought before the level loads, so the player starts with them.
        PlayerController player = jetBoots ? G4.Play(null, eGameDatabaseUpgrades.upgrade_jetboots) : G4.Play(null);
        EngineHost.RunSeconds(0.5f);
        G4.Tap(player);
        // One second after the first jump the pawn is already falling, so the second tap comes in
        // midair.
        EngineHost.RunSeconds(1.0f);
        Assert.True(player.Pawn.Velocity.y < 0);

        G4.Tap(player);
        EngineHost.RunSeconds(0.2f);
        // Upward speed 0.2 s after the second tap means an air jump, and that should happen only
        // with boots.
        Assert.Equal(jetBoots, player.Pawn.Velocity.y > 0);

        // Refused in the air, the tap's command expires before the landing instead of jumping then.
        Assert.True(EngineHost.RunUntil(() => player.Pawn.IsGrounded, 180));
        // Still grounded 0.3 s after landing shows the refused tap was not kept for the landing.
        EngineHost.RunSeconds(0.3f);
        Assert.True(player.Pawn.IsGrounded);
        Assert.Equal(eState.Running, G4.State(player));
        Harness.AssertNoFaults();
    }

    [Fact]
    public void TapJustBeforeLandingJumpsOnLanding()
    {
        PlayerController player = G4.Play(null);
        EngineHost.RunSeconds(0.5f);
        G4.Tap(player);
        // After 1.4 s the pawn is still airborne but close to landing.
        EngineHost.RunSeconds(1.4f);
        Assert.False(player.Pawn.IsGrounded);

        G4.Tap(player);
        // The landing must come within 30 frames, and 0.2 s later the pawn is airborne and Jumping
        // again: the late tap was kept and used on landing.
        Assert.True(EngineHost.RunUntil(() => player.Pawn.IsGrounded, 30));
        EngineHost.RunSeconds(0.2f);
        Assert.False(player.Pawn.IsGrounded);
        Assert.Equal(eState.Jumping, G4.State(player));
    }

    [Fact]
    public void DownSwipeSlidesOnTheGroundAndQuickFallsInTheAir()
    {
        PlayerController player = G4.Play(null);
        EngineHost.RunSeconds(1.0f);

        G4.Swipe(player, new Vector2(0, -200));
        EngineHost.RunSeconds(0.1f);
        Assert.Equal(eState.Sliding, G4.State(player));
        Assert.True(player.Pawn.IsSliding);
        // Sliding shrinks the pawn to 0.5 tall; standing height is 1.6.
        Assert.Equal(0.5f, player.Pawn.CurrentSize.y);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(eState.Running, G4.State(player));
        Assert.Equal(1.6f, player.Pawn.CurrentSize.y);

        G4.Tap(player);
        // 0.3 s after the tap the pawn is airborne, so the same down swipe now quick-falls instead
        // of sliding.
        EngineHost.RunSeconds(0.3f);
        G4.Swipe(player, new Vector2(0, -200));
        EngineHost.RunFrame();
        Assert.Equal(eState.QuickFalling, G4.State(player));
        Assert.True(EngineHost.RunUntil(() => player.Pawn.IsGrounded, 30));
        EngineHost.RunFrame();
        Assert.Equal(eState.Running, G4.State(player));
        Harness.AssertNoFaults();
    }

    [Fact]
    public void LowCeilingKeepsTheSlideAndItsJumpExpires()
    {
        PlayerController player = G4.Play(null);
        EngineHost.RunSeconds(1.0f);
        float x = player.Pawn.transform.position.x;
        // A box centred 6 ahead at y 1.5, 8 wide and 1 tall covers x+2 to x+10, with its bottom at
        // 1.0: above a sliding pawn (0.5) but below a standing one (1.6).
        G4.Box(x + 6, 1.5f, 8, 1);

        G4.Swipe(player, new Vector2(0, -200));
        EngineHost.RunSeconds(0.7f);
        Assert.True(player.Pawn.IsSliding);
        // The tap comes while under the ceiling, where the jump is refused.
        G4.Tap(player);

        // Past the ceiling the slide ends; the jump refused under it has expired by then.
        EngineHost.RunSeconds(0.8f);
        Assert.False(player.Pawn.IsSliding);
        // Past x+10.5 means the pawn has cleared the box's far edge at x+10.
        Assert.True(player.Pawn.transform.position.x > x + 10.5f);
        Assert.True(player.Pawn.IsGrounded);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void RightSwipePunchesAnEnemyInRange()
    {
        PlayerController player = G4.Play(null);
        EngineHost.RunSeconds(1.0f);
        // Three units ahead, inside the punch's reach.
        CharacterPawn enemy = G4.Enemy(player.Pawn.transform.position.x + 3);
        EngineHost.RunFrame();

        G4.Swipe(player, new Vector2(200, 0));
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(eState.Attacking, G4.State(player));
        Assert.True(enemy.IsDead);
        // Private currentHealth, which the punch should bring down to zero.
        Assert.Equal(0f, Harness.Get<float>(enemy, "currentHealth"));
        // The punch should not leave the pawn invincible afterwards.
        Assert.False(player.Pawn.Invincible);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ASwipeFirstSeenOnReleaseAlsoEndsTheTouch()
    {
        PlayerController player = G4.Play(null);
        EngineHost.RunSeconds(1.0f);
        ContactInput input = player.GetComponent<ContactInput>();
        ((IPointerDownHandler)input).OnPointerDown(new PointerEventData { position = new Vector2(960, 540) });
        EngineHost.RunFrame();
        ((IPointerUpHandler)input).OnPointerUp(new PointerEventData { position = new Vector2(960, 340), delta = new Vector2(0, -200) });

        EngineHost.RunSeconds(0.1f);
        Assert.Equal(eState.Sliding, G4.State(player));
        // The release must also end the held contact, even though it was read as a swipe.
        Assert.False(player.ContactHeld);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void AFingerHeldStillJumpsAndIsReportedAsAHold()
    {
        PlayerController player = G4.Play(null);
        EngineHost.RunSeconds(0.5f);
        ContactInput input = player.GetComponent<ContactInput>();
        int holds = 0;
        // Counts hold events from the gameplay input group while the finger stays down.
        input.GetInputGroup(eInputGroupType.Gameplay).OnContactHold += contact => holds++;

        ((IPointerDownHandler)input).OnPointerDown(new PointerEventData { position = new Vector2(960, 540) });
        EngineHost.RunSeconds(0.2f);
        // Exactly one hold is reported in 0.2 s, not one per frame.
        Assert.Equal(1, holds);
        Assert.True(player.ContactHeld);
        Assert.Equal(eState.Jumping, G4.State(player));
        ((IPointerUpHandler)input).OnPointerUp(new PointerEventData { position = new Vector2(960, 540) });
        Assert.False(player.ContactHeld);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void TapsStillJumpAfterTheControllerIsDisabledAndEnabledAgain()
    {
        PlayerController player = G4.Play(null);
        EngineHost.RunSeconds(0.5f);
        // The disable and enable must not break the controller's input handling.
        player.enabled = false;
        player.enabled = true;

        G4.Tap(player);
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(eState.Jumping, G4.State(player));
        Harness.AssertNoFaults();
    }
}

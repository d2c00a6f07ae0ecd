/*
 * Runs each cheat and debug component against the main profile or a running level: CheatController
 * buttons change coins, unlocks and saved data; DebugCheats and DebugPlayerController act on the
 * pawn; DebugGameManager keys save, clear and wipe profiles on disk; DebugCharacterMovement and
 * DebugBossBattle are checked after a plain boot. Press holds a key for exactly one frame.
 * StoredCoins loads a separate profile object from storage, so it reports what was saved and not
 * what sits in memory.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>J25 cheats and debug tools.</summary>
public class CheatTests
{
    [Fact]
    public void CheatButtonsGiveClampedCoinsUnlockEveryLevelAndClearTheProfile()
    {
        // Booted without a level, because the cheat buttons act only on the profile and the
        // database.
        Harness.Boot();
        CheatController cheats = new GameObject("Cheats").AddComponent<CheatController>();
        PlayerProfile profile = GameManager.GetMainPlayer().GetPlayerProfile();
        // Precondition: level 2 starts locked, so the unlock check below shows a real change.
        Assert.True(GameDatabase.Instance.GetLevel(eGameDatabaseLevels.level_prehistory02).IsLocked(profile));

        cheats.GiveTenThousan();
        // The button asks for ten thousand coins, but the total is clamped to 9999.
        Assert.Equal(9999, profile.GetData().CoinsCollected);

        cheats.UnlockAllLevels();
        foreach (LevelGameDatabaseEntry level in GameDatabase.Instance.Worlds.SelectMany(world => world.Levels))
        {
            level.IsLocked(profile);
            // Either unlock list is accepted, and the level ID is the failure message, so a
            // failing level is named.
            Assert.True(profile.GetData().DatabaseEntryUnlocks.Contains(level.ID) || profile.GetData().UnviewedDatabaseEntryUnlocks.Contains(level.ID), level.ID);
            // Every level gets all three emblems for Captain Man.
            Assert.Equal(3, profile.GetData().LevelEmblems[eGameDatabaseCharacters.character_captainman].CountEmblemsSet(level.ID));
        }

        cheats.ClearSaveData();
        // Both the stored copy and the in-memory profile must show zero coins after the clear.
        SaveData stored = AchievementTests.Stored();
        Assert.True(stored.CoinsCollected == 0 && stored.LevelFlags.Count == 0 && stored.UnviewedDatabaseEntryUnlocks.Count == 0);
        Assert.Equal(0, profile.GetData().CoinsCollected);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void DebugControlsReachThePlayer()
    {
        // The debug button makes the running player's pawn ignore enemies, and it stays so.
        LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger);
        PlayerController player = LevelHarness.Player;
        // Invincibility is switched on first, and the layer is checked only after 2 s of running.
        new GameObject("DebugCheats").AddComponent<DebugCheats>().MakeMainPlayerInvincible();
        EngineHost.RunSeconds(2f);
        Assert.Equal(LayerMask.NameToLayer("IgnoreEnemy"), player.Pawn.gameObject.layer);

        // DebugPlayerController on the pawn: a held touch released on the ground jumps; a quick tap does not.
        GameObject pawn = player.Pawn.gameObject;
        // ContactInput is given a fresh ContactConfiguration before DebugPlayerController is added
        // to the same pawn.
        IPointerDownHandler contacts = pawn.AddComponent<ContactInput>();
        Harness.Set(contacts, "config", new ContactConfiguration());
        pawn.AddComponent<DebugPlayerController>();
        CharacterMovement movement = pawn.GetComponent<CharacterMovement>();
        Assert.True(movement.IsGrounded);

        // A hold of 0 releases in the same frame as the press, so it counts as a quick tap; 0.1 s
        // counts as a held touch.
        foreach (float hold in new[] { 0f, 0.1f })
        {
            contacts.OnPointerDown(new PointerEventData { position = new Vector2(100, 100) });
            EngineHost.RunSeconds(hold);
            ((IPointerUpHandler)contacts).OnPointerUp(new PointerEventData { position = new Vector2(100, 100) });
            float y = pawn.transform.position.y;
            EngineHost.RunFrames(10);
            // Only the held touch should lift the pawn more than 0.1 above its release height
            // within 10 frames.
            Assert.Equal(hold > 0f, pawn.transform.position.y > y + 0.1f);
            // Waits for the landing so the next pass starts on the ground.
            Assert.True(EngineHost.RunUntil(() => movement.IsGrounded, 300));
        }
        Harness.AssertNoFaults();
    }

    /// <summary>
    /// Key down for one frame, then up, so a handler that looks for a press sees exactly one.
    /// </summary>
    static void Press(KeyCode key)
    {
        EngineHost.PressKey(key);
        EngineHost.RunFrame();
        EngineHost.ReleaseKey(key);
    }

    static int StoredCoins(string profileName)
    {
        // A new PlayerProfile loaded from storage, separate from the live one held by
        // PlayerProfileManager.
        PlayerProfile stored = new PlayerProfile(profileName);
        stored.LoadProfile();
        return stored.GetData().CoinsCollected;
    }

    [Fact]
    public void DebugKeysSaveClearAndWipeEverySavedProfile()
    {
        // An earlier session saved profile1; this one's debug scene manager makes and loads profile0 at Start.
        Harness.Reset();
        // The first session saves profile1 with 20 coins; the wipe below must reach this file too.
        PlayerProfileManager.GetPlayerProfile("profile1").GetData().CoinsCollected = 20;
        PlayerProfileManager.GetPlayerProfile("profile1").SaveProfile();
        // Reset changes the persistent path, so it is kept and put back, letting the second
        // session see the first one's files.
        string folder = EngineHost.PersistentDataPath;
        Harness.Reset();
        EngineHost.PersistentDataPath = folder;
        new GameObject("DebugGameManager").AddComponent<DebugGameManager>();
        // One frame lets the debug manager's Start create and load profile0.
        EngineHost.RunFrame();

        // S saves profile0, C clears it, W clears every saved profile and saves an empty name list.
        PlayerProfile profile = PlayerProfileManager.GetPlayerProfile("profile0");
        profile.GetData().CoinsCollected = 50;
        // Setting coins in memory does not write them: the stored value stays 0 until S is
        // pressed.
        Assert.Equal(0, StoredCoins("profile0"));
        Press(KeyCode.S);
        Assert.Equal(50, StoredCoins("profile0"));
        Press(KeyCode.C);
        // C clears profile0 both on disk and in memory and leaves profile1 at 20.
        Assert.Equal(new[] { 0, 0, 20 }, new[] { StoredCoins("profile0"), profile.GetData().CoinsCollected, StoredCoins("profile1") });
        profile.GetData().CoinsCollected = 30;
        Press(KeyCode.S);
        // The 30 coins are saved first, so the zeros after W come from the wipe and not from an
        // unsaved profile.
        Press(KeyCode.W);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { StoredCoins("profile0"), profile.GetData().CoinsCollected, StoredCoins("profile1") });
        // W also saves the list of profile names as an empty string under PROFILES.
        Assert.Equal("", PlayerPrefs.GetString("PROFILES"));
        Assert.Contains("Log: CLEARING ALL SAVED PROFILES!!!", Harness.Log);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void DebugMoverRunsAtItsSpeedAndDebugBossButtonsReturnToLevelSelect()
    {
        Harness.Boot();
        DebugCharacterMovement mover = new GameObject("Mover").AddComponent<DebugCharacterMovement>();
        EngineHost.RunSeconds(1f);
        // DebugCharacterMovement should move 10 units in one second, checked to one decimal.
        Assert.Equal(10f, mover.transform.position.x, 1);

        // Each button gets its own DebugBossBattle, since the scene change removes the last one.
        foreach (System.Action<DebugBossBattle> button in new System.Action<DebugBossBattle>[] { b => b.OnWinBossBattle(), b => b.OnLoseBossBattle() })
        {
            DebugBossBattle battle = new GameObject("Battle").AddComponent<DebugBossBattle>();
            button(battle);
            // Waits for the level load to finish before reading the active scene.
            Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel()));
            Assert.Equal("LevelSelect", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // Unity's == null is true for a destroyed object, so this shows the battle object was
            // removed with the old scene.
            Assert.True(battle == null);
        }
        Harness.AssertNoFaults();
    }
}

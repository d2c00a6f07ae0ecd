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
        Harness.Boot();
        CheatController cheats = new GameObject("Cheats").AddComponent<CheatController>();
        PlayerProfile profile = GameManager.GetMainPlayer().GetPlayerProfile();
        Assert.True(GameDatabase.Instance.GetLevel(eGameDatabaseLevels.level_prehistory02).IsLocked(profile));

        cheats.GiveTenThousan();
        Assert.Equal(9999, profile.GetData().CoinsCollected);

        cheats.UnlockAllLevels();
        foreach (LevelGameDatabaseEntry level in GameDatabase.Instance.Worlds.SelectMany(world => world.Levels))
        {
            level.IsLocked(profile);
            Assert.True(profile.GetData().DatabaseEntryUnlocks.Contains(level.ID) || profile.GetData().UnviewedDatabaseEntryUnlocks.Contains(level.ID), level.ID);
            Assert.Equal(3, profile.GetData().LevelEmblems[eGameDatabaseCharacters.character_captainman].CountEmblemsSet(level.ID));
        }

        cheats.ClearSaveData();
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
        new GameObject("DebugCheats").AddComponent<DebugCheats>().MakeMainPlayerInvincible();
        EngineHost.RunSeconds(2f);
        Assert.Equal(LayerMask.NameToLayer("IgnoreEnemy"), player.Pawn.gameObject.layer);

        // DebugPlayerController on the pawn: a held touch released on the ground jumps; a quick tap does not.
        GameObject pawn = player.Pawn.gameObject;
        IPointerDownHandler contacts = pawn.AddComponent<ContactInput>();
        Harness.Set(contacts, "config", new ContactConfiguration());
        pawn.AddComponent<DebugPlayerController>();
        CharacterMovement movement = pawn.GetComponent<CharacterMovement>();
        Assert.True(movement.IsGrounded);

        foreach (float hold in new[] { 0f, 0.1f })
        {
            contacts.OnPointerDown(new PointerEventData { position = new Vector2(100, 100) });
            EngineHost.RunSeconds(hold);
            ((IPointerUpHandler)contacts).OnPointerUp(new PointerEventData { position = new Vector2(100, 100) });
            float y = pawn.transform.position.y;
            EngineHost.RunFrames(10);
            Assert.Equal(hold > 0f, pawn.transform.position.y > y + 0.1f);
            EngineHost.RunUntil(() => movement.IsGrounded, 300);
        }
        Harness.AssertNoFaults();
    }
}

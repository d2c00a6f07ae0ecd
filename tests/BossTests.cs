using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J17 boss battle: the boss level's scene is tests/Resources/G6/Boss.json.</summary>
public class BossTests
{
    [Fact]
    public void BossIsChasedHitThroughItsStagesAndDefeated()
    {
        GameMode gameMode = Play(eGameDatabaseCharacters.character_kiddanger);
        Assert.IsType<BossGameMode>(gameMode);
        RevisedBossNode boss = Object.FindObjectOfType<RevisedBossNode>();
        SoundPlayer playerVO = Object.FindObjectOfType<PlayerBossVO>().GetComponent<SoundPlayer>();
        BossHUD hud = Object.FindObjectOfType<BossHUD>();
        Slider healthBar = hud.transform.Find("Health").GetComponent<Slider>();

        // The player runs into the threshold: the boss introduces itself, then the kid taunts it.
        Assert.True(EngineHost.RunUntil(() => boss.BattleHasBegun, 600));
        Assert.Equal("G6/IntroKD", LastClip(boss.GetComponent<SoundPlayer>()));
        Assert.True(EngineHost.RunUntil(() => LastClip(playerVO) == "G6/TauntKD", 10));
        EngineHost.RunSeconds(2.5f);
        Assert.Equal(1f, healthBar.normalizedValue);
        Assert.InRange(boss.transform.position.x - LevelHarness.Player.Pawn.transform.position.x, 4f, 8f);

        // First stage: the boss crashes, the player punches it down to the first threshold.
        boss.SendMessage("Crash");
        Assert.Equal("G6/CrashKD", LastClip(playerVO));
        G5Scene.Swipe(new Vector2(400, 0));
        Assert.True(EngineHost.RunUntil(() => boss.Health == 10f, 60));
        Assert.False(boss.Crashed);

        // Its hurt clip moves it to the next chunk; on the way, through the transition chunk, it takes no hits.
        EngineHost.RunSeconds(0.2f);
        Transform landing = Object.FindObjectsOfType<Transform>().First(t => t.name == "Landing");
        boss.SendMessage("BeginTransition");
        boss.SendMessage("MoveCameraNodeToTarget", landing);
        EngineHost.RunSeconds(2f);
        Assert.Equal(0.5f, healthBar.normalizedValue);
        Assert.Equal("G6/FaceDistressed", hud.transform.Find("Face").GetComponent<Image>().sprite.name);
        boss.SendMessage("BossTransitionComplete", landing);
        boss.SendMessage("Crash");
        G5Scene.Swipe(new Vector2(400, 0));
        EngineHost.RunSeconds(1f);
        Assert.Equal(10f, boss.Health);

        // Second stage, past the transition chunk: crashed and punched to zero, the boss dies and its defeat
        // clip ends the fight.
        Assert.True(EngineHost.RunUntil(() => boss.transform.position.x > 85f, 600));
        boss.SendMessage("Crash");
        G5Scene.Swipe(new Vector2(400, 0));
        Assert.True(EngineHost.RunUntil(() => boss.Health <= 0f, 60));
        Assert.False(hud.GetComponent<Animator>().GetBool("isHUDActivating"));
        boss.SendMessage("DefeatBoss");
        Assert.Equal("G6/BeatKD", LastClip(playerVO));
        Assert.Equal(eGameState.EndAnimation, gameMode.GameState.StateMachine.CurrentState);
        SaveData data = GameManager.GetMainPlayer().GetPlayerProfile().GetData();
        Assert.Contains(gameMode.LevelEntry.CreateUnlockFlagString(eUnlockFlag.LevelBeaten), data.LevelFlags);

        gameMode.SendMessage("GoToWaitingToPostGame");
        Assert.NotNull(Object.FindObjectOfType<SuccessMenuController>());
        Assert.Equal(1f, GameManager.Statistics[eStatisticType.BossesDefeatedAsKD.ToString()].GetData("world_prehistory"));
        Assert.Equal(0f, GameManager.Statistics[eStatisticType.BossesDefeatedAsCM.ToString()].GetData("world_prehistory"));
        Assert.Equal(1f, GameManager.Statistics[eStatisticType.TimersCollectedDuringBoss.ToString()].GetData());
        Harness.AssertNoFaults();
    }

    [Fact]
    public void BossRefusesHitsUntilItCrashesAndLosingRecordsNoBossStatistics()
    {
        GameMode gameMode = Play(eGameDatabaseCharacters.character_captainman);
        RevisedBossNode boss = Object.FindObjectOfType<RevisedBossNode>();
        SoundPlayer playerVO = Object.FindObjectOfType<PlayerBossVO>().GetComponent<SoundPlayer>();
        Assert.True(EngineHost.RunUntil(() => boss.BattleHasBegun, 600));
        Assert.Equal("G6/IntroCM", LastClip(boss.GetComponent<SoundPlayer>()));
        Assert.True(EngineHost.RunUntil(() => LastClip(playerVO) == "G6/TauntCM", 10));
        // The HUD turned off and on again after its intro shows the health bar again.
        BossHUD hud = Object.FindObjectOfType<BossHUD>();
        hud.gameObject.SetActive(false);
        hud.gameObject.SetActive(true);
        EngineHost.RunFrame();
        Assert.True(hud.transform.Find("Health").gameObject.activeSelf);

        // Punches land only while the boss is crashed.
        G5Scene.Swipe(new Vector2(400, 0));
        EngineHost.RunSeconds(1f);
        Assert.Equal(20f, boss.Health);

        // A hit on the player shortens the next crash by a second; once it has ended, its full length comes back.
        ((IDamageable)LevelHarness.Player.Pawn).ApplyDamage(new DamageData { Damage = 10, ID = 100 }, false);
        Assert.Equal(1, gameMode.LevelScoring.HitDuringBossFight);
        Assert.Equal(2f, boss.DurationOfCrash);
        boss.SendMessage("Crash");
        Assert.Equal("G6/CrashCM", LastClip(playerVO));
        EngineHost.RunSeconds(2.1f);
        Assert.False(boss.Crashed);
        Assert.Equal(3f, boss.DurationOfCrash);
        G5Scene.Swipe(new Vector2(400, 0));
        EngineHost.RunSeconds(1f);
        Assert.Equal(20f, boss.Health);

        // Time runs out: the fight is lost, the boss stops and no boss statistic is recorded.
        Assert.True(EngineHost.RunUntil(() => gameMode.GameState.StateMachine.CurrentState == eGameState.WaitingPostGame, 6000));
        Assert.NotNull(Object.FindObjectOfType<FailureMenuController>());
        Assert.False(boss.enabled);
        Assert.Equal(0f, GameManager.Statistics[eStatisticType.BossesDefeatedAsCM.ToString()].GetData("world_prehistory"));
        Assert.Equal(0f, GameManager.Statistics[eStatisticType.TimersCollectedDuringBoss.ToString()].GetData());
        Harness.AssertNoFaults();
    }

    [Fact]
    public void BossHelperRunsItsEntryIdleAndLaunchClipsEachTimeItIsRearmed()
    {
        Play(eGameDatabaseCharacters.character_kiddanger);
        RevisedBossNode boss = Object.FindObjectOfType<RevisedBossNode>();
        BossSpawnNode helper = Object.FindObjectOfType<BossSpawnNode>();
        var sequences = Harness.Get<System.Collections.Generic.List<ActionSequence>>(Object.FindObjectOfType<ActionDirector>(), "activeSequences");

        // The helper's tilemap loops ahead with its chunk, which re-arms it for a second minion.
        for (int spawn = 0; spawn < 2; spawn++)
        {
            Assert.True(EngineHost.RunUntil(() => sequences.Count == 1, 1200));
            ActionSequence sequence = sequences[0];
            Transform minion = Harness.Get<Transform>(sequence, "targetOfAction");
            Assert.True(EngineHost.RunUntil(() => Harness.Get<int>(sequence, "currentAction") == 1, 120));
            EngineHost.RunFrames(5);
            Assert.True(Vector3.Distance(boss.MovementNode.position + Vector3.up * 2, minion.position) < 0.01f);
            Assert.True(EngineHost.RunUntil(() => sequence.Complete, 1200));
            Assert.True(Vector3.Distance(helper.transform.position + Vector3.up * 5, minion.position) < 0.01f);
        }
        Harness.AssertNoFaults();
    }

    [Fact]
    public void BossPlacesTheNextTilemapAgainstTheEndOfTheLastOne()
    {
        // A1's cells start at grid x -4, so its origin goes 4 units past A0's right edge (x 20).
        CreativeSpore.SuperTilemapEditor.Tilemap next = null;
        LevelHarness.Play("G6/Boss", eGameDatabaseLevels.level_prehistoryBoss, eGameDatabaseCharacters.character_kiddanger, level =>
        {
            next = level.transform.Find("ChunkA/A1").GetComponent<CreativeSpore.SuperTilemapEditor.Tilemap>();
            Harness.Set(next, "m_minGridX", -4);
        });
        Assert.True(EngineHost.RunUntil(() => next.gameObject.activeSelf, 1200));
        Assert.Equal(20f, next.transform.position.x + next.MapBounds.min.x, 3);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void CompositeEntryRunsItsChildrenAgainAfterAReset()
    {
        Harness.Reset();
        EngineHost.RunFrame();
        CompositeEntryAction composite = (CompositeEntryAction)ScriptableObject.CreateInstance(typeof(CompositeEntryAction));
        Harness.Set(composite, "entryActions", new EntryActionClip[] { (EntryActionClip)ScriptableObject.CreateInstance(typeof(InterpolateToActionClip)) });
        composite.EntryTarget = new GameObject("Goal").transform;
        Transform minion = new GameObject("Minion").transform;

        // Each run glides the minion from x -4 to the goal over a second, a 60th of the way in its first frame.
        for (int run = 0; run < 2; run++)
        {
            minion.position = new Vector3(-4f, 0f, 0f);
            composite.Reset();
            composite.UpdateAction(minion);
            Assert.InRange(minion.position.x, -4f, -3.9f);
            for (int frame = 0; frame < 60 && !composite.IsComplete(minion); frame++)
            {
                composite.UpdateAction(minion);
            }
            Assert.True(composite.IsComplete(minion));
            Assert.Equal(Vector3.zero, minion.position);
        }
    }

    /// <summary>Boots and plays the boss level of the first world, its scene built from G6/Boss.</summary>
    static GameMode Play(eGameDatabaseCharacters character)
    {
        return LevelHarness.Play("G6/Boss", eGameDatabaseLevels.level_prehistoryBoss, character);
    }

    /// <summary>The clip of the sound a player started last (until the sound ends).</summary>
    internal static string LastClip(SoundPlayer player)
    {
        AudioSourceController source = Harness.Get<AudioSourceController>(player, "mostRecentlyPlayedSound");
        return source == null ? null : source.GetComponent<AudioSource>().clip?.name;
    }
}

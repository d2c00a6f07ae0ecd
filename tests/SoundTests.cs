/*
 * Exercises the sound system through its pooled sources: small helpers build mono clips of a set
 * length and bare SoundPlayers with one Fanfare pack, and Source reads a group's private pool to
 * find which source holds a clip. The tests check that a played clip frees its source when it
 * ends, that a busy group hands a source only to a higher priority, how a level's music layers
 * start after the stinger and as the timer runs down, what a scene load does to each group, and
 * when the random sound components fire.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J20 sound and music.</summary>
public class SoundTests
{
    static AudioClip Clip(string name, float seconds)
    {
        // One channel at 1000 Hz, so the sample count is the length in thousandths of a second:
        // 0.5 s gives 500 samples, half a second; the cast drops any finer fraction.
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    /// <summary>A scene's SoundPlayer (not culled) whose Fanfare pack plays <paramref name="clip"/> in the group.</summary>
    static SoundPlayer Player(eSoundGroup group, AudioClip clip, byte priority)
    {
        SoundPlayer player = new GameObject(clip.name).AddComponent<SoundPlayer>();
        Harness.Set(player, "soundPacks", new[] { new SoundPack { soundType = eSoundTypes.Fanfare, groupType = group, audioClips = new[] { new AudioClipEntry { audioClip = clip } } } });
        Harness.Set(player, "cullSound", false);
        player.Priority = priority;
        return player;
    }

    static SoundGroup Group(eSoundGroup group)
    {
        return SoundGroupDatabase.Instance.GetSoundGroup(group);
    }

    /// <summary>The group's pooled source that holds the clip (null if none).</summary>
    static AudioSource Source(eSoundGroup group, AudioClip clip)
    {
        // SingleOrDefault throws if two pooled sources hold the same clip, so every player here
        // gets a clip of its own.
        return Harness.Get<List<AudioSourceController>>(Group(group), "pooledAudioSources").Select(s => s.GetComponent<AudioSource>()).SingleOrDefault(s => s.clip == clip);
    }

    [Fact]
    public void SoundPlaysThroughAPooledSourceFreedAfterItsClip()
    {
        Harness.Boot();
        AudioClip clip = Clip("Fanfare", 0.5f);
        Player(eSoundGroup.Gameplay, clip, 125).gameObject.AddComponent<TestAudioPlayer>();

        EngineHost.PressKey(KeyCode.H);
        EngineHost.RunFrame();
        AudioSource source = Source(eSoundGroup.Gameplay, clip);
        Assert.True(source.isPlaying);
        Assert.Same(Group(eSoundGroup.Gameplay).MixerGroup, source.outputAudioMixerGroup);

        // 0.6 s outruns the 0.5 s clip, so by then the source must have dropped its clip and be
        // back in the pool.
        EngineHost.RunSeconds(0.6f);
        Assert.Null(source.clip);
        Assert.True(source.GetComponent<AudioSourceController>().IsAvailable());
        Harness.AssertNoFaults();
    }

    [Fact]
    public void BusyGroupGivesItsLowestPrioritySourceOnlyToAHigherPriority()
    {
        Harness.Boot();
        byte[] priorities = { 100, 90, 120, 110 };
        AudioClip[] clips = priorities.Select(p => Clip("Busy" + p, 10f)).ToArray();
        for (int i = 0; i < priorities.Length; i++)
        {
            // The assertions below hold only if these four fill every VoiceOver source; their 10 s
            // clips keep them busy throughout.
            Player(eSoundGroup.VoiceOver, clips[i], priorities[i]).Play(eSoundTypes.Fanfare);
        }

        AudioClip equal = Clip("Equal", 1f), higher = Clip("Higher", 1f);
        // Matching the lowest busy priority (90) is not enough: the new sound gets no source at
        // all.
        Player(eSoundGroup.VoiceOver, equal, 90).Play(eSoundTypes.Fanfare);
        Assert.Null(Source(eSoundGroup.VoiceOver, equal));
        // 95 beats only the 90 source, so that one is taken over with the new clip and priority
        // while 100, 110 and 120 play on.
        Player(eSoundGroup.VoiceOver, higher, 95).Play(eSoundTypes.Fanfare);
        AudioSource stolen = Source(eSoundGroup.VoiceOver, higher);
        Assert.True(stolen.isPlaying);
        Assert.Equal(95, stolen.GetComponent<AudioSourceController>().Priority);
        Assert.Null(Source(eSoundGroup.VoiceOver, clips[1]));
        Assert.All(new[] { 0, 2, 3 }, i => Assert.True(Source(eSoundGroup.VoiceOver, clips[i]).isPlaying));
    }

    [Fact]
    public void LevelMusicStartsAfterTheBeginStingerAndGameModeAddsALayerAsTimeRunsOut()
    {
        AudioClip stinger = Clip("BeginStinger", 0.5f);
        AudioClip[] layers = { Clip("Base", 60f), Clip("Hurry", 60f) };
        GameMode gameMode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger, level =>
        {
            SongGroup group = level.MusicPlayer.SongGroup;
            // Layer index 0 is this base clip and index 1 the character's clip listed after it,
            // which is the layer the time-based entry starts.
            group.songLayers = new[] { layers[0] };
            group.characterSongLayers = new[] { new CharacterSongLayers { supportedCharacter = eGameDatabaseCharacters.character_kiddanger, songLayers = new[] { layers[1] }, beginStinger = stinger } };
            group.timeBasedLayers = new[] { new TimeBasedLayer { timeToPlay = 0.99f, layerToPlay = 1 } };
            Harness.Set(level.MusicPlayer, "songGroup", group);
        });

        // The stinger plays first on its own group; at 0.5 s long it has ended by the 0.6 s mark,
        // when layer 0 must be playing.
        Assert.True(Source(eSoundGroup.Stingers, stinger).isPlaying);
        Assert.False(gameMode.MusicPlayer.IsPlaying(0));
        EngineHost.RunSeconds(0.6f);
        Assert.True(gameMode.MusicPlayer.IsPlaying(0));

        // 120 s for this character: the second layer joins as the time left crosses 99 % of it.
        Assert.False(gameMode.MusicPlayer.IsPlaying(1));
        Assert.True(EngineHost.RunUntil(() => gameMode.MusicPlayer.IsPlaying(1), 600));
        // 99 % of 120 s is 118.8 s, so the layer must have joined within 0.05 s of the timer
        // crossing that point.
        Assert.InRange(gameMode.GameState.Timer.TimeLeft, 120f * 0.99f - 0.05f, 120f * 0.99f);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ASongWithMoreLayersThanTheMusicPoolPlaysTheLayersItGets()
    {
        AudioClip[] layers = Enumerable.Range(0, 9).Select(i => Clip("Layer" + i, 60f)).ToArray();
        GameMode gameMode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger, level =>
        {
            SongGroup group = level.MusicPlayer.SongGroup;
            group.songLayers = layers;
            group.timeBasedLayers = new[] { new TimeBasedLayer { timeToPlay = 0.99f, layerToPlay = 8 } };
            Harness.Set(level.MusicPlayer, "songGroup", group);
        });

        // The Music group pools 8 sources: the last layer gets none and is left out, its time-based start too.
        Assert.True(Source(eSoundGroup.Music, layers[0]).isPlaying);
        // Running until under 98 % (117.6 s) takes the timer past the 99 % point (118.8 s) at
        // which layer 8, the ninth clip, would have started.
        Assert.True(EngineHost.RunUntil(() => gameMode.GameState.Timer.TimeLeft < 120f * 0.98f, 600));
        Assert.False(gameMode.MusicPlayer.IsPlaying(8));
        Assert.True(gameMode.MusicPlayer.IsPlaying());
        Harness.AssertNoFaults();
    }

    [Fact]
    public void LoadFadesStopsAndUnmutesEveryGroupButMasterAndStingers()
    {
        Harness.Boot();
        Group(eSoundGroup.Master).Volume = -10f;
        Group(eSoundGroup.Stingers).Volume = -10f;
        AudioClip stinger = Clip("Stinger", 60f), song = Clip("Song", 60f);
        Player(eSoundGroup.Stingers, stinger, 125).Play(eSoundTypes.Fanfare);
        Player(eSoundGroup.Music, song, 125).Play(eSoundTypes.Fanfare);
        AudioSource songSource = Source(eSoundGroup.Music, song);

        LevelManager.Instance.LoadLevel(eScene.MainMenu);
        // The song stops while Music is still faded below 0, and the group returns to 0 only once
        // the load is done; the stinger keeps playing through it.
        Assert.True(EngineHost.RunUntil(() => !songSource.isPlaying));
        Assert.True(Group(eSoundGroup.Music).Volume < 0f);
        Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel()));

        Assert.Equal(0f, Group(eSoundGroup.Music).Volume);
        Assert.Equal(-10f, Group(eSoundGroup.Master).Volume);
        Assert.Equal(-10f, Group(eSoundGroup.Stingers).Volume);
        Assert.True(Source(eSoundGroup.Stingers, stinger).isPlaying);
        Harness.AssertNoFaults();
    }

    /// <summary>A scene object under the source, its T set up as serialized: may play the clip on the source's event.</summary>
    static void RandomSound<T>(Component source, string field, AudioClip clip, float chance) where T : MonoBehaviour
    {
        // The holder stays inactive until every field is set, since Unity runs Awake and OnEnable
        // of a component on an inactive object only when it is activated.
        GameObject holder = new GameObject(clip.name);
        holder.SetActive(false);
        holder.transform.SetParent(source.transform);
        T sound = holder.AddComponent<T>();
        Harness.Set(sound, field, source);
        Harness.Set(sound, "soundPlayer", Player(eSoundGroup.VoiceOver, clip, 200));
        Harness.Set(sound, "soundToPlay", eSoundTypes.Fanfare);
        Harness.Set(sound, "chanceOfPlaying", chance);
        holder.SetActive(true);
    }

    [Theory]
    [InlineData(eGameDatabaseLevels.level_prehistory01)]
    [InlineData(eGameDatabaseLevels.level_tutorial)]
    public void RandomSoundsPlayOnHitDeathAndPickupButOnlyOnDeathInTheTutorial(eGameDatabaseLevels level)
    {
        bool tutorial = level == eGameDatabaseLevels.level_tutorial;
        LevelHarness.Play(level, eGameDatabaseCharacters.character_kiddanger);
        CharacterPawn player = LevelHarness.Player.Pawn;
        CharacterPawn enemy = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.GroundEnemy).GetComponent<CharacterPawn>();
        // The hit clip lasts 0.1 s so its source is freed before the next hit is checked, while
        // the others last long enough to still be found when checked.
        AudioClip hit = Clip("Hit", 0.1f), death = Clip("Death", 10f), pickup = Clip("Pickup", 10f), never = Clip("Never", 10f);
        RandomSound<RandomSoundOnApplyDamage>(enemy.GetComponentInChildren<SpikeBody>(), "spikeBody", hit, 1f);
        RandomSound<RandomSoundOnDeath>(enemy, "pawn", death, 1f);

        // Its spike hits the player thrice: one roll per enable, so the second hit is silent; the enemy back from its pool rolls again.
        for (int i = 0; i < 3; i++)
        {
            if (i == 2)
            {
                enemy.ReturnToPool();
                // The returned object is discarded and the loop keeps using enemy, so the third
                // hit relies on the pool giving back this same pawn, enabled afresh.
                FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.GroundEnemy);
            }
            enemy.transform.position = player.transform.position + new Vector3(3, 0, 0);
            // The player turning invincible marks that the spike hit; waiting for it to end
            // readies the next hit.
            Assert.True(EngineHost.RunUntil(() => player.Invincible, 120));
            Assert.Equal(!tutorial && i != 1, Source(eSoundGroup.VoiceOver, hit) != null);
            Assert.True(EngineHost.RunUntil(() => !player.Invincible, 300));
        }
        // 1000 damage kills the enemy outright, as the next assertion checks; the death sound is
        // expected on both levels.
        enemy.ApplyDamage(new DamageData { Damage = 1000, Direction = Vector2.right, ID = 7 }, false);
        Assert.True(enemy.IsDead);
        Assert.NotNull(Source(eSoundGroup.VoiceOver, death));

        Pickup coin = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.CoinPickup).GetComponent<Pickup>();
        coin.transform.position = player.transform.position + new Vector3(3, 0.5f, 0);
        RandomSound<RandomSoundOnPickup>(coin, "pickup", pickup, 1f);
        // The second sound has no chance of playing, so its clip must never reach a source.
        RandomSound<RandomSoundOnPickup>(coin, "pickup", never, 0f);
        Assert.True(EngineHost.RunUntil(() => !coin.gameObject.activeSelf, 300));
        Assert.Equal(!tutorial, Source(eSoundGroup.VoiceOver, pickup) != null);
        Assert.Null(Source(eSoundGroup.VoiceOver, never));
        Harness.AssertNoFaults();
    }
}

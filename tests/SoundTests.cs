using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J20 sound and music.</summary>
public class SoundTests
{
    static AudioClip Clip(string name, float seconds)
    {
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
            Player(eSoundGroup.VoiceOver, clips[i], priorities[i]).Play(eSoundTypes.Fanfare);
        }

        AudioClip equal = Clip("Equal", 1f), higher = Clip("Higher", 1f);
        Player(eSoundGroup.VoiceOver, equal, 90).Play(eSoundTypes.Fanfare);
        Assert.Null(Source(eSoundGroup.VoiceOver, equal));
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
            group.songLayers = new[] { layers[0] };
            group.characterSongLayers = new[] { new CharacterSongLayers { supportedCharacter = eGameDatabaseCharacters.character_kiddanger, songLayers = new[] { layers[1] }, beginStinger = stinger } };
            group.timeBasedLayers = new[] { new TimeBasedLayer { timeToPlay = 0.99f, layerToPlay = 1 } };
            Harness.Set(level.MusicPlayer, "songGroup", group);
        });

        Assert.True(Source(eSoundGroup.Stingers, stinger).isPlaying);
        Assert.False(gameMode.MusicPlayer.IsPlaying(0));
        EngineHost.RunSeconds(0.6f);
        Assert.True(gameMode.MusicPlayer.IsPlaying(0));

        // 120 s for this character: the second layer joins as the time left crosses 99 % of it.
        Assert.False(gameMode.MusicPlayer.IsPlaying(1));
        Assert.True(EngineHost.RunUntil(() => gameMode.MusicPlayer.IsPlaying(1), 600));
        Assert.InRange(gameMode.GameState.Timer.TimeLeft, 120f * 0.99f - 0.05f, 120f * 0.99f);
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
        EngineHost.RunUntil(() => !songSource.isPlaying);
        Assert.True(Group(eSoundGroup.Music).Volume < 0f);
        EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel());

        Assert.Equal(0f, Group(eSoundGroup.Music).Volume);
        Assert.Equal(-10f, Group(eSoundGroup.Master).Volume);
        Assert.Equal(-10f, Group(eSoundGroup.Stingers).Volume);
        Assert.True(Source(eSoundGroup.Stingers, stinger).isPlaying);
        Harness.AssertNoFaults();
    }
}

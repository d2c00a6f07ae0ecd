/*
 * Plays music as stacked looping layers, each on an audio source borrowed from the song group's
 * mixer pool, plus optional begin and end stingers on a source from the stinger group. Initialize
 * collects the base layers and the selected character's layers, then reserves one source per
 * layer. Play either starts the begin stinger, with Update handing over to layer 0 when it ends,
 * or starts layer 0 directly. Further layers join through PlaySingle, synced to layer 0's time,
 * and each fades in from the volume it already has.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public struct SongGroup
{
	public AudioClip[] songLayers;
	[StringAsEnum(typeof(eSoundGroup))]
	[SerializeField]
	private string mixer;
	public CharacterSongLayers[] characterSongLayers;
	public TimeBasedLayer[] timeBasedLayers;

	public eSoundGroup Mixer
	{
		get
		{
			// The stored name is parsed on every read. Enum.Parse throws if the string names no
			// eSoundGroup value.
			return (eSoundGroup)System.Enum.Parse( typeof( eSoundGroup ), mixer );
		}
	}
}

public class SongPlayer : MonoBehaviour
{
	[SerializeField]
	private SongGroup songGroup;

	[SerializeField]
	private AudioClip beginStinger;
	[SerializeField]
	private AudioClip endStinger;
	[SerializeField]
	private AudioMixerGroup stingerMixer;

	[SerializeField]
	private bool playOnAwake;
	[SerializeField]
	private bool initializeOnAwake;

	private AudioSourceController stingerPlayer;
	private bool isStingerPlaying;
	private bool isSongPlaying;

	/// <summary>
	/// One cached instance is reused for every yield in the fade coroutines.
	/// </summary>
	private readonly WaitForEndOfFrame CoroutineWait = new WaitForEndOfFrame();

	[SerializeField][Range (0,255)]
	private byte priority = 125;

	private List<AudioClip> layers = new List<AudioClip>();
	[SerializeField]
	private float fadeSpeed = 1;
	private List<AudioSourceController> layerPlayers = new List<AudioSourceController>();

	public SongGroup SongGroup
	{
		get
		{
			return songGroup;
		}
	}

	public byte Priority
	{
		get
		{
			return priority;
		}

		set
		{
			priority = value;
		}
	}

	public AudioClip EndStinger
	{
		set
		{
			endStinger = value;
		}
	}

	public AudioSourceController StingerPlayer
	{
		get
		{
			return stingerPlayer;
		}
	}

	private void Awake()
	{
		if ( initializeOnAwake )
		{
			Initialize( songGroup );
		}
	}

	private void Update()
	{
		if ( layerPlayers.Count == 0 )
		{
			return;
		}

		// A begin stinger hands over to the first layer; after an end stinger the song is stopped.
		if ( isStingerPlaying && !stingerPlayer.IsPlaying() )
		{
			isStingerPlaying = false;
			if ( isSongPlaying ) PlaySingle( 0 );
		}
	}

	public void Initialize( SongGroup group )
	{
		songGroup = group;

		//Add song layers.
		layers.AddRange( songGroup.songLayers );

		eGameDatabaseCharacters selectedCharacter = GameManager.SelectedCharacter;
		foreach ( CharacterSongLayers characterSongLayer in songGroup.characterSongLayers )
		{
			if ( characterSongLayer.supportedCharacter == selectedCharacter )
			{
				layers.AddRange( characterSongLayer.songLayers );

				// Only the first entry for the selected character is used. Its stingers replace
				// the serialized ones even when they are null.
				beginStinger = characterSongLayer.beginStinger;
				endStinger = characterSongLayer.endStinger;
				break;
			}
		}

		for ( int i = 0; i < layers.Count; i++ )
		{
			// RequestAudioSource returns null when the pool is off or full of equal or higher priority
			// sources; the pool then stays full, so this layer and the ones after it are left out.
			AudioSourceController layerPlayer = SoundGroupDatabase.Instance.GetSoundGroup( songGroup.Mixer ).RequestAudioSource( priority );
			if ( layerPlayer == null )
			{
				break;
			}

			layerPlayer.SetClip( layers[i] );
			// Layers loop, so AudioSourceController.Update never stops them on its own.
			layerPlayer.Loop = true;

			layerPlayers.Add( layerPlayer );
		}

		//Initialize Stinger Player.
		stingerPlayer = SoundGroupDatabase.Instance.GetSoundGroup( eSoundGroup.Stingers ).RequestAudioSource( priority );
		stingerPlayer.Loop = false;

		if ( playOnAwake )
		{
			Play();
		}
	}

	public void Play( )
	{
		isSongPlaying = true;
		if ( beginStinger == null )
		{
			PlaySingle( 0 );
		}
		else
		{
			stingerPlayer.SetClip( beginStinger );
			stingerPlayer.Play();
			isStingerPlaying = true;
		}
	}

	public void PlaySingle( int layer )
	{
		// Extra layers start only while layer 0 plays, and then jump to its Time to stay in sync. A
		// layer left without a source does not play.
		if ( layer >= layerPlayers.Count || layer != 0 && !GetMasterLayer().IsPlaying() )
		{
			return;
		}

		if ( layerPlayers[layer].IsPlaying() )
		{
			return;
		}

		layerPlayers[layer].SetClip( layers[layer] );
		layerPlayers[layer].Play();

		if ( layer != 0 && GetMasterLayer().IsPlaying() )
		{
			layerPlayers[layer].Time = GetMasterLayer().Time;
		}

		// Starting a layer cancels any fade still running on another layer, and that layer stays
		// at whatever volume it had reached.
		StopAllCoroutines();
		StartCoroutine( FadeInSingle( fadeSpeed, layer ) );
	}

	public void Stop()
	{
		// Repeated Stop calls return here, so the end stinger plays only once per Play.
		if ( !isSongPlaying )
		{
			return;
		}

		isSongPlaying = false;

		StopAllLayers();
		if ( endStinger != null )
		{
			stingerPlayer.SetClip( endStinger );
			stingerPlayer.Play();
			isStingerPlaying = true;
		}
	}

	public bool IsPlaying()
	{
		if ( layerPlayers.Count == 0 )
		{
			return false;
		}

		// The stinger is counted too, so the song reports as playing during its begin and end
		// stingers.
		if ( layerPlayers[0].IsPlaying() || stingerPlayer.IsPlaying() )
		{
			return true;
		}

		return false;
	}

	public bool IsPlaying(int layer)
	{
		return layer < layerPlayers.Count && layerPlayers[layer].IsPlaying();
	}

	public void SetPitch( float pitch )
	{
		for ( int i = 0; i < layerPlayers.Count; i++ )
		{
			layerPlayers[i].Pitch = pitch;
		}
	}

	private void StopAllLayers()
	{
		for ( int i = 0; i < layerPlayers.Count; i++ )
		{
			layerPlayers[i].Stop ();
		}
	}

	private void OnPlayMusic()
	{
		if ( !playOnAwake )
		{
			Play();
		}
	}

	private AudioSourceController GetMasterLayer()
	{
		return layerPlayers[0];
	}

	private IEnumerator FadeInAll( float speed )
	{
		while ( GetMasterLayer().Volume < 0.9f )
		{
			for ( int i = 0; i < layerPlayers.Count; i++ )
			{
				// Volume rises by unscaledDeltaTime times speed, so a timeScale pause does not
				// stall the fade. With speed 1 and a start from silence, the loop runs about 0.9
				// seconds, until layer 0 reaches 0.9.
				layerPlayers[i].Volume += Time.unscaledDeltaTime * speed;
			}

			yield return CoroutineWait;
		}
	}

	private IEnumerator FadeInSingle( float speed, int layer )
	{
		while ( layerPlayers[layer].Volume < 0.9f )
		{
			layerPlayers[layer].Volume += Time.unscaledDeltaTime * speed;
			yield return CoroutineWait;
		}
	}

	private IEnumerator FadeOutAll( float speed )
	{
		while ( GetMasterLayer().Volume > 0.05f )
		{
			for ( int i = 0; i < layerPlayers.Count; i++ )
			{
				layerPlayers[i].Volume -= Time.unscaledDeltaTime * speed;
			}

			yield return CoroutineWait;
		}

		StopAllLayers();
	}

	private IEnumerator FadeOutSingle( float speed, int layer )
	{
		while ( layerPlayers[layer].Volume > 0.05f )
		{
			layerPlayers[layer].Volume -= Time.unscaledDeltaTime * speed;
			yield return CoroutineWait;
		}

		// Stop also clears the clip, which makes the source available to its pool again.
		layerPlayers[layer].Stop();
	}
}

/*
 * Plays sounds for a game object. It finds the sound pack for the requested type, borrows an audio
 * source from that pack's group at this player's priority, and places the source at the object's
 * position. Sounds from objects outside the first player's camera view are skipped. Clip choice
 * avoids repeating the clip last picked for that sound type, and that history is shared across all
 * players.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour
{
	[SerializeField]
	private SoundPack[] soundPacks;
	[SerializeField]
	private eSoundTypes defaultSound;
	[SerializeField]
	private bool playOnAwake;
	[SerializeField]
	private float delayBeforePlay;

	private AudioClip prevClip;

	/// <summary>
	/// The dictionary is static, so every SoundPlayer shares the no-repeat rule for a given sound
	/// type.
	/// </summary>
	private static Dictionary<eSoundTypes, AudioClip> lastPlayedClips = new Dictionary<eSoundTypes, AudioClip>();

	private AudioSourceController mostRecentlyPlayedSound;

	[SerializeField][Range (0,255)]
	private byte priority = 125;
	[SerializeField]
	private float extraCullingDistance = 1;
	[SerializeField]
	private bool cullSound = true;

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

	private AudioClipEntry GetRandomSound( SoundPack soundPack )
	{
		if ( soundPack.audioClips.Length > 1 )
		{
			int randomIndex = Random.Range( 0, soundPack.audioClips.Length );
			AudioClipEntry randomClip = soundPack.audioClips[randomIndex];

			if ( lastPlayedClips.ContainsKey( soundPack.soundType ) )
			{
				if ( randomClip.audioClip == lastPlayedClips[soundPack.soundType] )
				{
					// For example, with three clips, if index 2 holds the last clip played, index
					// (2+1)%3 = 0 is used instead. There is no reroll.
					randomClip = soundPack.audioClips[(randomIndex + 1) % soundPack.audioClips.Length];
				}

				lastPlayedClips[soundPack.soundType] = randomClip.audioClip;
			}
			else
			{
				lastPlayedClips.Add( soundPack.soundType, randomClip.audioClip );
			}

			return randomClip;
		}
		else
		{
			// With a single clip the history is neither read nor updated.
			return soundPack.audioClips[0];
		}
	}

	void Start()
	{
		if ( playOnAwake )
		{
			StartCoroutine( DelayedPlay( defaultSound, delayBeforePlay ) );
		}
	}

	public void Play( eSoundTypes soundType )
	{
		if ( cullSound && IsCulled() )
		{
			return;
		}

		SoundPack soundPack;
		bool isSuccessful = TryGetSoundPack( soundType, out soundPack );
		if ( !isSuccessful )
		{
			return;
		}

		SoundGroup soundGroup = SoundGroupDatabase.Instance.GetSoundGroup( soundPack.groupType );
		AudioSourceController audioSource = soundGroup.RequestAudioSource( priority );
		// There is no free source and none of lower priority to take over, so the sound is
		// dropped.
		if ( audioSource == null )
		{
			return;
		}

		AudioClipEntry entry = GetRandomSound( soundPack );
		audioSource.Loop = entry.loop;
		audioSource.SetClip( entry.audioClip );
		audioSource.transform.position = transform.position;
		audioSource.SetMixerGroup( soundGroup.MixerGroup );
		audioSource.Play();
		mostRecentlyPlayedSound = audioSource;
	}

	public void PlayOneShot( eSoundTypes soundType )
	{
		Play( soundType );
	}

	public void PlayOneShot( int soundType )
	{
		PlayOneShot( (eSoundTypes)soundType );
	}

	public void StopMostRecent()
	{
		if ( mostRecentlyPlayedSound != null )
		{
			mostRecentlyPlayedSound.Stop();
		}
	}

	public bool IsMostRecentPlaying()
	{
		if ( mostRecentlyPlayedSound != null )
		{
			return mostRecentlyPlayedSound.IsPlaying();
		}

		return false;
	}

	private bool TryGetSoundPack( eSoundTypes soundType, out SoundPack soundPack )
	{
		for ( int i = 0; i < soundPacks.Length; i++ )
		{
			if ( soundPacks[i].soundType == soundType )
			{
				soundPack = soundPacks[i];
				return true;
			}
		}

		soundPack = new SoundPack();
		return false;
	}

	private bool IsCulled()
	{
		// With no active game mode or no players, nothing is culled.
		if ( GameManager.ActiveGameMode == null || GameManager.ActiveGameMode.GameState.PlayerStates.Count == 0 )
		{
			return false;
		}

		Camera cachedCam = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.FollowCamera.MainCamera;

		// This is the visible area of the orthographic camera, padded by extraCullingDistance.
		// Height is orthographicSize*2 and width is that height times aspect. For example, size 5,
		// aspect 1.6 and padding 1 give an area of 17 by 11 units, centered on the camera.
		Vector2 cullArea = new Vector2( cachedCam.orthographicSize * 2 * cachedCam.aspect + extraCullingDistance, cachedCam.orthographicSize * 2 + extraCullingDistance );
		Rect cameraArea = new Rect( cachedCam.transform.position.ToVector2() - cullArea * 0.5f, cullArea );

		if ( !cameraArea.Contains( transform.position ) )
		{
			return true;
		}

		return false;
	}

	private IEnumerator DelayedPlay( eSoundTypes sound, float delay )
	{
		yield return new WaitForSeconds( delay );
		Play( sound );
	}
}

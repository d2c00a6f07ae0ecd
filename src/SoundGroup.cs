using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class SoundGroup
{
	private const string DefaultGameObjectName = "SoundGroupAudioSource";
	[SerializeField]
	private string name = "Default";
	[SerializeField]
	private string volumeKey = "Volume";
	[SerializeField]
	private int maxAudioSources = 1;
	[NonSerialized]
	private List<AudioSourceController> pooledAudioSources = new List<AudioSourceController>();
	[SerializeField]
	private AudioMixerGroup mixer;
	[SerializeField, Range (-80, 20)]
	private float defaultVolume;
	[SerializeField]
	private bool poolAudioSources;
	[NonSerialized]
	private bool fadeInComplete;
	[NonSerialized]
	private bool fadeOutComplete;

	/// <summary>
	/// Fades move the mixer volume 50 dB below defaultVolume over one second, e.g. 0 dB down to -50
	/// dB.
	/// </summary>
	private const float fadeVolume = -50f;
	private const float fadeTime = 1;

	public AudioMixerGroup MixerGroup
	{
		get
		{
			return mixer;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public bool PoolAudioSources
	{
		get
		{
			return poolAudioSources;
		}
	}

	public bool FadeInComplete
	{
		get
		{
			return fadeInComplete;
		}
	}

	public bool FadeOutComplete
	{
		get
		{
			return fadeOutComplete;
		}
	}

	public float Volume
	{
		get
		{
			float volume = 0;
			// GetFloat fails if volumeKey is not an exposed parameter; volume then stays 0.
			bool isSuccessful = mixer.audioMixer.GetFloat( volumeKey, out volume );
			return volume;
		}

		set
		{
			bool isSuccessful = mixer.audioMixer.SetFloat( volumeKey, value );
		}
	}

	/// <summary>
	/// Returns a free source first; otherwise takes the lowest priority one if it is below the
	/// request, else null. Equal priority never steals.
	/// </summary>
	public AudioSourceController RequestAudioSource( byte priority )
	{
		//If we have a preallocated Audio Source that's not in use, retrieve it.
		for ( int i = 0; i < pooledAudioSources.Count; i++ )
		{
			if ( pooledAudioSources[i].IsAvailable() )
			{
				pooledAudioSources[i].Priority = priority;
				return pooledAudioSources[i];
			}
		}

		//If all else has failed, find an audio source that has a priority lower than the requested one and return that.
		AudioSourceController newAudioSource = null;
		// Picks the lowest Priority value among the pooled sources.
		for ( int i = 0; i < pooledAudioSources.Count; i++ )
		{
			if ( newAudioSource == null )
			{
				newAudioSource = pooledAudioSources[i];
			}

			if ( newAudioSource.Priority > pooledAudioSources[i].Priority )
			{
				newAudioSource = pooledAudioSources[i];
			}
		}

		//If our newly retrieved Audio Source is of lower priority than the requested one, override it.
		if ( newAudioSource != null && newAudioSource.Priority < priority )
		{
			// Stop clears the clip, so the stolen sound ends at once.
			newAudioSource.Stop();
			newAudioSource.Priority = priority;
			return newAudioSource;
		}

		return null;
	}

	/// <summary>
	/// Nothing is requested when pooling is off, so RequestAudioSource will always return null for
	/// this group.
	/// </summary>
	public void PopulateAudioSourcePool()
	{
		//If we're pooling Audio Sources, create the Sound Group GameObject and parent the preallocated Audio Sources to it.
		if ( PoolAudioSources )
		{
			GameObject soundGroupObject = new GameObject( mixer.ToString() + " Audio Group" );
			// Keeps the pool alive across scene loads.
			soundGroupObject.AddComponent<DontDestroyOnLoad>();

			for ( int i = 0; i < maxAudioSources; i++ )
			{
				GameObject audioObject = FactoryDatabase.Instance.RequestObjectFromFactory( eFactoryObjects.AudioSource, true );
				audioObject.transform.parent = soundGroupObject.transform;

				AudioSourceController audioSource = audioObject.GetComponent<AudioSourceController>();
				pooledAudioSources.Add( audioSource );
				audioSource.SetMixerGroup( mixer );
			}
		}
	}

	public IEnumerator FadeOutVolumeRoutine()
	{
		//Initial volume at which the mixer fades to zero at.
		Volume = defaultVolume;
		float lerpValue = 0.0f;

		fadeOutComplete = false;
		fadeInComplete = true;

		//The volume break is at ~ - 50.
		while( Volume > defaultVolume + fadeVolume && !fadeOutComplete )
		{
			lerpValue += UnityEngine.Time.deltaTime;
			// Uses scaled deltaTime, so a paused time scale halts the fade.
			Volume = UnityEngine.Mathf.Lerp( defaultVolume, defaultVolume + fadeVolume, lerpValue / fadeTime );
			yield return null;
		}

		yield return null;
	}

	public IEnumerator FadeInVolumeRoutine()
	{
		//Initial volume at which the mixer fades to zero at.
		Volume = defaultVolume + fadeVolume;
		float lerpValue = 0.0f;

		fadeInComplete = false;
		fadeOutComplete = true;

		//The volume break is at ~ - 50.
		while ( Volume < defaultVolume && !fadeInComplete )
		{
			lerpValue += UnityEngine.Time.deltaTime;
			Volume = UnityEngine.Mathf.Lerp( defaultVolume + fadeVolume, defaultVolume, lerpValue / fadeTime );
			yield return null;
		}

		yield return null;
	}

	public void StopAll()
	{
		for ( int i = 0; i < pooledAudioSources.Count; i++ )
		{
			if ( pooledAudioSources[i] != null )
			{
				pooledAudioSources[i].Stop();
			}
		}
	}

	public void Mute()
	{
		fadeInComplete = true;
		fadeOutComplete = true;
		Volume = -80f;
	}

	public void Unmute()
	{
		fadeInComplete = true;
		fadeOutComplete = true;
		Volume = defaultVolume;
	}
}

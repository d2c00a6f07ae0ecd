/*
 * Wraps a Unity AudioSource so that a pool can hand it out and take it back. Play sets a flag that
 * Update checks each frame, and Update stops a non-looping source once it has finished. Stop
 * clears the clip, and a cleared clip is what IsAvailable reads as the source being free again.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioSourceController : MonoBehaviour
{
	[SerializeField]
	private AudioSource audioSource;

	private byte priority;
	private bool checkIsPlaying;

	public float Volume
	{
		get
		{
			return audioSource.volume;
		}

		set
		{
			audioSource.volume = value;
		}
	}

	public float Pitch
	{
		get
		{
			return audioSource.pitch;
		}

		set
		{
			audioSource.pitch = value;
		}
	}

	public float Time
	{
		get
		{
			return audioSource.time;
		}

		set
		{
			audioSource.time = value;
		}
	}

	public bool Loop
	{
		get
		{
			return audioSource.loop;
		}

		set
		{
			audioSource.loop = value;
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

	// Update is called once per frame
	private void Update ()
	{
		// A finished clip that does not loop is stopped here so that its clip is cleared. Without
		// this step the source would stay marked as taken.
		if ( checkIsPlaying && !IsPlaying() && !Loop )
		{
			Stop();
		}
	}

	public void Play()
	{
		if ( audioSource.clip != null )
		{
			audioSource.Play();
			checkIsPlaying = true;
		}
	}

	public void Stop( )
	{
		if ( audioSource.clip != null )
		{
			audioSource.Stop();
			audioSource.clip = null;
			checkIsPlaying = false;
		}
	}

	public void SetClip( AudioClip clip )
	{
		audioSource.clip = clip;
	}

	public bool IsPlaying()
	{
		return audioSource.isPlaying;
	}

	public bool IsAvailable()
	{
		// A source counts as free only when it has no clip. A source given a clip by SetClip but
		// not yet played is therefore already taken.
		return !audioSource.isPlaying && audioSource.clip == null;
	}

	public void SetMixerGroup( AudioMixerGroup audioMixerGroup )
	{
		audioSource.outputAudioMixerGroup = audioMixerGroup;
	}
}

// Stand-in for the engine's audio playback (UnityEngine.AudioSource, AudioClip): no sound; a played clip runs for its length.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>Sound art: a blank placeholder named by its resource path has length 0.</summary>
    public sealed class AudioClip : Object
    {
        int samples;
        int channels;
        int frequency;

        internal AudioClip()
        {
        }

        /// <summary>Length in seconds (samples / frequency): 0 for a blank clip.</summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>A silent clip of the given length in samples (for hosts that need a clip with a length).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    /// <summary>
    /// An audio source. Plays no sound: after Play it counts as playing until a non-looping clip has
    /// run its length (real time, scaled by pitch) — always during the frame of the Play call, so a
    /// blank clip ends on the next frame. Without a clip, or while disabled or inactive, it does not
    /// play (a source found disabled or inactive counts as stopped).
    /// </summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_audioClip;
        [SerializeField] private AudioMixerGroup m_OutputAudioMixerGroup;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;

        // Play state (not copied by Instantiate).
        [NonSerialized] bool playing;
        [NonSerialized] int playFrame;
        [NonSerialized] float playStartTime;     // unscaled time at which playStartPosition was reached
        [NonSerialized] float playStartPosition; // seconds into the clip
        [NonSerialized] float stoppedPosition;

        public AudioClip clip
        {
            get => m_audioClip;
            set => m_audioClip = value;
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get => m_OutputAudioMixerGroup;
            set => m_OutputAudioMixerGroup = value;
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public float pitch
        {
            get => m_Pitch;
            set
            {
                float position = time;
                m_Pitch = value;
                Restart(position);
            }
        }

        public bool loop
        {
            get => m_Loop;
            set
            {
                float position = time;
                m_Loop = value;
                Restart(position);
            }
        }

        /// <summary>True from Play until Stop or the end of a non-looping clip.</summary>
        public bool isPlaying
        {
            get
            {
                if (playing && (m_audioClip == null || !isActiveAndEnabled))
                {
                    playing = false;
                    stoppedPosition = 0f;
                }
                if (playing && !m_Loop && Time.frameCount != playFrame && RawPosition() >= m_audioClip.length)
                {
                    playing = false;
                    stoppedPosition = 0f;
                }
                return playing;
            }
        }

        /// <summary>Playback position in seconds of the clip.</summary>
        public float time
        {
            get
            {
                if (!isPlaying)
                {
                    return stoppedPosition;
                }
                float length = m_audioClip.length;
                float position = RawPosition();
                if (length <= 0f)
                {
                    return 0f;
                }
                return m_Loop ? position % length : Mathf.Min(position, length);
            }
            set
            {
                if (isPlaying)
                {
                    Restart(value);
                }
                else
                {
                    stoppedPosition = value;
                }
            }
        }

        /// <summary>Starts the clip from the start (or from <see cref="time"/> if it was set while stopped).</summary>
        public void Play()
        {
            if (m_audioClip == null || !isActiveAndEnabled)
            {
                return;
            }
            playing = true;
            playFrame = Time.frameCount;
            playStartTime = Time.unscaledTime;
            playStartPosition = stoppedPosition;
            stoppedPosition = 0f;
        }

        public void Stop()
        {
            playing = false;
            stoppedPosition = 0f;
        }

        float RawPosition()
        {
            return playStartPosition + (Time.unscaledTime - playStartTime) * Mathf.Abs(m_Pitch);
        }

        void Restart(float position)
        {
            if (playing)
            {
                playStartPosition = position;
                playStartTime = Time.unscaledTime;
            }
        }
    }
}

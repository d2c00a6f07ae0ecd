// Stand-in for the engine's particle system (UnityEngine.ParticleSystem): plain play state, no particles.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A particle system: stopped until Play; a looping one plays until Stop, a one-shot one stops by itself
    /// once its duration has passed.
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField] bool m_Looping = true;
        [SerializeField] float m_Duration = 5f;
        [NonSerialized] bool playing;
        [NonSerialized] float playTime;

        public bool isStopped => !playing || (!m_Looping && Time.time - playTime >= m_Duration);

        public void Play()
        {
            playing = true;
            playTime = Time.time;
        }

        public void Stop() => playing = false;
    }
}

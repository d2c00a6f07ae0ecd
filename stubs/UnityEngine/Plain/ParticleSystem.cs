// Stand-in for the engine's particle system (UnityEngine.ParticleSystem): plain play state, no particles.
using System;

namespace UnityEngine
{
    /// <summary>A particle system: stopped until Play, playing until Stop (it never ends by itself here).</summary>
    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;

        public bool isPlaying => playing;

        public bool isStopped => !playing;

        public void Play() => playing = true;

        public void Stop() => playing = false;
    }
}

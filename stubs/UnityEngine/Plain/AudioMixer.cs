// Stand-in for the engine's audio mixer (UnityEngine.Audio): keeps exposed float parameters and snapshot transitions; mixes nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    /// <summary>The time a mixer's snapshot transitions run on.</summary>
    public enum AudioMixerUpdateMode
    {
        Normal,
        UnscaledTime
    }

    /// <summary>
    /// A mixer: a plain holder of its exposed parameters (any name exists; one never set reads 0) and
    /// of its snapshots (one per name, made on first FindSnapshot).
    /// </summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

        internal AudioMixer()
        {
        }

        public AudioMixerUpdateMode updateMode { get; set; }

        /// <summary>Stand-in only: the snapshot of the last TransitionTo on this mixer (null before any).</summary>
        public AudioMixerSnapshot ActiveSnapshot { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        /// <summary>The value last set (0 if never set); always true.</summary>
        public bool GetFloat(string name, out float value)
        {
            parameters.TryGetValue(name, out value);
            return true;
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            if (!snapshots.TryGetValue(name, out AudioMixerSnapshot snapshot))
            {
                snapshot = new AudioMixerSnapshot { name = name, audioMixer = this };
                snapshots.Add(name, snapshot);
            }
            return snapshot;
        }
    }

    /// <summary>A mixer group. A placeholder loaded from "X/Y/Group" belongs to the mixer placeholder at "X/Y".</summary>
    public class AudioMixerGroup : Object
    {
        AudioMixer mixer;

        internal AudioMixerGroup()
        {
        }

        /// <summary>The owning mixer: <c>Resources.Load&lt;AudioMixer&gt;</c> of the parent of this group's path name.</summary>
        public AudioMixer audioMixer
        {
            get
            {
                if (mixer == null)
                {
                    int slash = name.LastIndexOf('/');
                    mixer = slash > 0 ? Resources.Load<AudioMixer>(name.Substring(0, slash)) : null;
                    if (mixer == null)
                    {
                        mixer = new AudioMixer { name = name };
                    }
                }
                return mixer;
            }
        }
    }

    /// <summary>A named mixer state (from FindSnapshot); TransitionTo records itself as its mixer's active snapshot.</summary>
    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot()
        {
        }

        public AudioMixer audioMixer { get; internal set; }

        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null)
            {
                audioMixer.ActiveSnapshot = this;
            }
        }
    }
}

// Stand-in for the engine's legacy animation (UnityEngine.Animation, AnimationClip, PlayMode): keeps what was played; clips are blank.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>How Play treats the other playing clips (all are stopped here: there is one layer).</summary>
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    /// <summary>Animation art: a blank placeholder named by its resource path, length 0, no curves.</summary>
    public class AnimationClip : Object
    {
        /// <summary>Length in seconds: 0 for a blank clip.</summary>
        public float length => 0f;
    }

    /// <summary>
    /// The legacy animation player. Plays nothing: it keeps the names played and counts a clip as
    /// playing for its length of scaled time, and always during the frame in which it started (so a
    /// blank clip ends on the next frame). Animation events do not fire by themselves: the host sends
    /// them by name.
    /// </summary>
    public class Animation : Behaviour
    {
        sealed class PlayingClip
        {
            public string name;
            public int startFrame;
            public float endTime;
        }

        [SerializeField] private AnimationClip m_Animation;

        readonly List<PlayingClip> playing = new List<PlayingClip>();

        /// <summary>The default clip, played by <see cref="Play()"/>.</summary>
        public AnimationClip clip
        {
            get => m_Animation;
            set => m_Animation = value;
        }

        /// <summary>True while any clip plays.</summary>
        public bool isPlaying
        {
            get
            {
                foreach (PlayingClip state in playing)
                {
                    if (IsRunning(state))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>True while the named clip plays.</summary>
        public bool IsPlaying(string name)
        {
            foreach (PlayingClip state in playing)
            {
                if (state.name == name && IsRunning(state))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Plays the default clip; false if there is none.</summary>
        public bool Play()
        {
            return m_Animation != null && Play(m_Animation.name);
        }

        /// <summary>Stops the others and plays the named clip from the start.</summary>
        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(string animation, PlayMode mode)
        {
            playing.Clear();
            Begin(animation, Time.time);
            return true;
        }

        /// <summary>Plays the named clip once the playing ones have ended (at once if none plays).</summary>
        public void PlayQueued(string animation)
        {
            float start = Time.time;
            bool waiting = false;
            foreach (PlayingClip state in playing)
            {
                if (IsRunning(state))
                {
                    waiting = true;
                    start = Mathf.Max(start, state.endTime);
                }
            }
            PlayingClip queued = Begin(animation, start);
            if (waiting)
            {
                queued.startFrame = -1;
            }
        }

        /// <summary>Plays the named clip beside the others (no weights here).</summary>
        public void Blend(string animation)
        {
            if (!IsPlaying(animation))
            {
                playing.RemoveAll(state => state.name == animation);
                Begin(animation, Time.time);
            }
        }

        /// <summary>Stops every clip.</summary>
        public void Stop()
        {
            playing.Clear();
        }

        PlayingClip Begin(string animation, float startTime)
        {
            var state = new PlayingClip
            {
                name = animation,
                startFrame = Time.frameCount,
                endTime = startTime + LengthOf(animation)
            };
            playing.RemoveAll(s => !IsRunning(s));
            playing.Add(state);
            return state;
        }

        bool IsRunning(PlayingClip state)
        {
            return state.startFrame == Time.frameCount || Time.time < state.endTime;
        }

        float LengthOf(string animation)
        {
            return m_Animation != null && m_Animation.name == animation ? m_Animation.length : 0f;
        }
    }
}

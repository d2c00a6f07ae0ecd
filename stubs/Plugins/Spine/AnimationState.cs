// Stand-in for the Spine runtime (Spine): animation state, track entries and animation events.
// Every animation has duration 0: a non-looping entry completes (Complete) on the next Update; a
// looping one never completes; an empty entry raises nothing; events fire only through FireEvent.
using System;

namespace Spine
{
    /// <summary>
    /// The tracks of animations playing on a skeleton and their callbacks.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        private readonly SkeletonData data;

        public AnimationState(SkeletonData data)
        {
            this.data = data;
        }

        /// <summary>Raised when a non-looping entry reaches its end.</summary>
        public event TrackEntryDelegate Complete;

        /// <summary>Raised for a named animation event (only through <see cref="FireEvent"/>).</summary>
        public event TrackEntryEventDelegate Event;

        /// <summary>The current entry of each track, index = track; null where a track never played.</summary>
        public ExposedList<TrackEntry> Tracks { get; } = new ExposedList<TrackEntry>();

        /// <summary>The current entry of a track, or null if the track has not played.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < Tracks.Count ? Tracks.Items[trackIndex] : null;
        }

        /// <summary>Plays the named animation on a track at once, replacing its current entry.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException(nameof(animationName));
            }

            return SetEntry(trackIndex, data.FindAnimation(animationName), loop);
        }

        /// <summary>Empties a track: its entry has no animation, counts as complete and raises nothing.</summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            TrackEntry entry = SetEntry(trackIndex, null, false);
            entry.mixDuration = mixDuration;
            return entry;
        }

        /// <summary>
        /// Test and host hook: raises <see cref="Event"/> with an event of that name for the current
        /// entry of track 0, as the artwork's keyed events would.
        /// </summary>
        public void FireEvent(string name)
        {
            Event?.Invoke(GetCurrent(0), new Event(new EventData(name)));
        }

        /// <summary>
        /// Advances the entries by <paramref name="delta"/> seconds; each non-looping entry that has not
        /// completed completes now (Complete). Called by the skeleton component's Update.
        /// </summary>
        public void Update(float delta)
        {
            TrackEntry[] entries = new TrackEntry[Tracks.Count];
            Array.Copy(Tracks.Items, entries, entries.Length);

            foreach (TrackEntry entry in entries)
            {
                // An entry replaced by a callback earlier in this pass is skipped.
                if (entry == null || entry.IsComplete || Tracks.Items[entry.TrackIndex] != entry)
                {
                    continue;
                }

                entry.TrackTime += delta * entry.timeScale;
                if (entry.Loop)
                {
                    continue;
                }

                entry.completed = true;
                Complete?.Invoke(entry);
            }
        }

        private TrackEntry SetEntry(int trackIndex, Animation animation, bool loop)
        {
            Tracks.EnsureCount(trackIndex + 1);
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            Tracks.Items[trackIndex] = entry;
            return entry;
        }
    }

    /// <summary>
    /// An animation playing on a track, with its mix and time settings.
    /// </summary>
    public class TrackEntry
    {
        public float mixDuration;
        public float timeScale = 1f;

        internal bool completed;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public int TrackIndex { get; }

        /// <summary>The animation; null for an empty entry (SetEmptyAnimation).</summary>
        public Animation Animation { get; }

        public bool Loop { get; set; }

        /// <summary>Seconds played on this entry (scaled by timeScale).</summary>
        public float TrackTime { get; set; }

        /// <summary>True once a non-looping entry has completed, and always for an empty entry; never for a looping one.</summary>
        public bool IsComplete
        {
            get { return Animation == null || completed; }
        }

        public override string ToString()
        {
            return Animation == null ? "<empty>" : Animation.Name;
        }
    }

    /// <summary>A named event keyed in an animation.</summary>
    public class Event
    {
        public Event(EventData data)
        {
            Data = data;
        }

        public EventData Data { get; }

        public override string ToString()
        {
            return Data.Name;
        }
    }

    /// <summary>The setup data of an event: its name.</summary>
    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

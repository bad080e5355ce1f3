// Stand-in for the Spine runtime (Spine.AnimationState): tracks that play named animations and raise Start, Event and Complete.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>An animation playing on a track.</summary>
    public class TrackEntry
    {
        public Animation animation;

        internal int mTrackIndex;
        internal bool mLoop;
        internal float mTime;
        internal bool mBegun;
        internal bool mCompleted;
    }

    /// <summary>
    /// Plays one animation per track. Start is raised when an animation is set; Event when play
    /// passes an event's time; Complete at the end of each loop (once for a non-looping one,
    /// which then holds its last pose). Handlers may set new animations: callbacks raised while
    /// another runs wait in a queue, and pending Event/Complete callbacks of an entry that was
    /// replaced are dropped.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        private readonly Func<SkeletonData> mData;
        private readonly SortedDictionary<int, TrackEntry> mTracks = new SortedDictionary<int, TrackEntry>();
        private readonly Queue<Action> mPending = new Queue<Action>();
        private bool mDraining;

        internal AnimationState(Func<SkeletonData> data)
        {
            mData = data;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry
            {
                animation = mData().FindAnimation(animationName),
                mTrackIndex = trackIndex,
                mLoop = loop
            };
            mTracks[trackIndex] = entry;
            mPending.Enqueue(() =>
            {
                if (Start != null)
                {
                    Start(entry);
                }
            });
            Drain();
            return entry;
        }

        public void ClearTracks()
        {
            mTracks.Clear();
        }

        /// <summary>The entry playing on the track, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            mTracks.TryGetValue(trackIndex, out entry);
            return entry;
        }

        /// <summary>Moves every track on by deltaTime and raises the events it passes.</summary>
        internal void Update(float deltaTime)
        {
            foreach (TrackEntry entry in new List<TrackEntry>(mTracks.Values))
            {
                Advance(entry, deltaTime);
            }
            Drain();
        }

        private void Advance(TrackEntry entry, float deltaTime)
        {
            if (entry.mCompleted || deltaTime <= 0f)
            {
                return;
            }
            float duration = entry.animation.duration;
            // The first step also takes events at time 0.
            float from = entry.mBegun ? entry.mTime : -1f;
            float to = entry.mTime + deltaTime;
            entry.mBegun = true;
            while (true)
            {
                QueueEvents(entry, from, Math.Min(to, duration));
                if (to < duration)
                {
                    entry.mTime = to;
                    return;
                }
                QueueComplete(entry);
                if (!entry.mLoop || duration <= 0f)
                {
                    entry.mTime = duration;
                    entry.mCompleted = true;
                    return;
                }
                to -= duration;
                from = -1f;
            }
        }

        private void QueueEvents(TrackEntry entry, float from, float to)
        {
            foreach (Animation.EventTime e in entry.animation.mEvents)
            {
                if (e.Time > from && e.Time <= to)
                {
                    Event fired = new Event(e.Data, e.Time);
                    mPending.Enqueue(() =>
                    {
                        if (IsCurrent(entry) && Event != null)
                        {
                            Event(entry, fired);
                        }
                    });
                }
            }
        }

        private void QueueComplete(TrackEntry entry)
        {
            mPending.Enqueue(() =>
            {
                if (IsCurrent(entry) && Complete != null)
                {
                    Complete(entry);
                }
            });
        }

        private bool IsCurrent(TrackEntry entry)
        {
            return GetCurrent(entry.mTrackIndex) == entry;
        }

        private void Drain()
        {
            if (mDraining)
            {
                return;
            }
            mDraining = true;
            try
            {
                while (mPending.Count > 0)
                {
                    mPending.Dequeue()();
                }
            }
            finally
            {
                mDraining = false;
            }
        }
    }
}

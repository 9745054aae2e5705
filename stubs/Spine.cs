// Replacement for the Spine runtime (namespace Spine, and the global SkeletonAnimation component),
// written from what the game's scripts call. There is no art: a skeleton plays the placeholder
// animations that the scene gives it (a name, a length and named events at times) on game time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class EventData
    {
        public EventData(string __name)
        {
            Name = __name;
        }

        public string Name { get; private set; }
    }

    public class Event
    {
        public Event(string __name, float __time)
        {
            Data = new EventData(__name);
            Time = __time;
        }

        public EventData Data { get; private set; }

        public float Time { get; private set; }
    }

    public class Animation
    {
        public Animation(string __name, float __duration, params Event[] __events)
        {
            Name = __name;
            Duration = __duration;
            Events = __events;
        }

        public string Name { get; private set; }

        public float Duration { get; private set; }

        public Event[] Events { get; private set; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }

        public bool Loop { get; internal set; }

        internal float mTime;
        internal int mLoops;
    }

    public class Skeleton
    {
        public string skinName { get; private set; }

        /// <summary>
        /// Does nothing in this stub, unlike Spine's Skeleton, which puts every bone and slot back
        /// to its setup pose.
        /// </summary>
        public void SetToSetupPose()
        {
        }

        public void SetSkin(string __skinName)
        {
            // Any name is kept here. Spine's Skeleton throws when the skeleton data has no skin of
            // that name.
            skinName = __skinName;
        }
    }

    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
    public delegate void StartEndDelegate(AnimationState state, int trackIndex);
    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

    /// <summary>
    /// Tracks of entries. Event is raised when an event's time is passed, Complete at each end of a
    /// loop, End when an entry ends: replaced, cleared, or a non-looping one finished (its track is
    /// then empty unless an entry was queued after it).
    /// </summary>
    public class AnimationState
    {
        private List<Animation> mAnimations;
        private Dictionary<int, TrackEntry> mCurrent = new Dictionary<int, TrackEntry>();
        private Dictionary<int, Queue<TrackEntry>> mQueued = new Dictionary<int, Queue<TrackEntry>>();

        public event EventDelegate Event;
        public event StartEndDelegate End;
        public event CompleteDelegate Complete;

        public AnimationState(List<Animation> __animations)
        {
            mAnimations = __animations;
        }

        private TrackEntry NewEntry(string __name, bool __loop)
        {
            Animation lAnimation = mAnimations.FirstOrDefault(a => a.Name == __name);
            if (lAnimation == null)
                throw new ArgumentException("Animation not found: " + __name);
            return new TrackEntry { Animation = lAnimation, Loop = __loop };
        }

        public TrackEntry GetCurrent(int __trackIndex)
        {
            TrackEntry lEntry;
            return mCurrent.TryGetValue(__trackIndex, out lEntry) ? lEntry : null;
        }

        public TrackEntry SetAnimation(int __trackIndex, string __name, bool __loop)
        {
            TrackEntry lEntry = NewEntry(__name, __loop);
            ClearTrack(__trackIndex);
            mCurrent[__trackIndex] = lEntry;
            return lEntry;
        }

        /// <summary>
        /// Queued after the entries already on the track; on an empty track it starts at once.
        /// </summary>
        public TrackEntry AddAnimation(int __trackIndex, string __name, bool __loop, float __delay)
        {
            // __delay is ignored here: a queued entry starts only when the entry before it ends,
            // whereas Spine uses the delay to time its start.
            TrackEntry lEntry = NewEntry(__name, __loop);
            if (GetCurrent(__trackIndex) == null)
            {
                mCurrent[__trackIndex] = lEntry;
                return lEntry;
            }
            if (!mQueued.ContainsKey(__trackIndex))
                mQueued[__trackIndex] = new Queue<TrackEntry>();
            mQueued[__trackIndex].Enqueue(lEntry);
            return lEntry;
        }

        public void ClearTrack(int __trackIndex)
        {
            mQueued.Remove(__trackIndex);
            if (mCurrent.Remove(__trackIndex) && End != null)
                End(this, __trackIndex);
        }

        public void ClearTracks()
        {
            foreach (int lTrack in mCurrent.Keys.ToList())
                ClearTrack(lTrack);
        }

        public void Update(float __delta)
        {
            foreach (int lTrack in mCurrent.Keys.ToList())
            {
                TrackEntry lEntry = GetCurrent(lTrack);
                if (lEntry == null)
                    continue;
                float lBefore = lEntry.mTime;
                lEntry.mTime += __delta;
                float lDuration = lEntry.Animation.Duration;
                float lLoopStart = lEntry.mLoops * lDuration;
                foreach (Event lEvent in lEntry.Animation.Events)
                {
                    float lAt = lLoopStart + lEvent.Time;
                    if (lAt > lBefore && lAt <= lEntry.mTime && Event != null && GetCurrent(lTrack) == lEntry)
                        Event(this, lTrack, lEvent);
                }
                if (GetCurrent(lTrack) != lEntry || lEntry.mTime < lLoopStart + lDuration)
                    continue;
                lEntry.mLoops++;
                if (Complete != null)
                    Complete(this, lTrack, lEntry.mLoops);
                if (GetCurrent(lTrack) != lEntry)
                    continue;
                Queue<TrackEntry> lQueue;
                bool lNext = mQueued.TryGetValue(lTrack, out lQueue) && lQueue.Count > 0;
                if (lEntry.Loop && !lNext)
                    continue;
                mCurrent.Remove(lTrack);
                if (lNext)
                    mCurrent[lTrack] = lQueue.Dequeue();
                if (End != null)
                    End(this, lTrack);
            }
        }
    }
}

/// <summary>
/// Plays the placeholder animations that the scene gives it, on game time.
/// </summary>
public class SkeletonAnimation : MonoBehaviour
{
    public List<Spine.Animation> mAnimations = new List<Spine.Animation>();

    private Spine.AnimationState mState;

    private Spine.Skeleton mSkeleton;

    public Spine.AnimationState state
    {
        get
        {
            if (mState == null)
                mState = new Spine.AnimationState(mAnimations);
            return mState;
        }
    }

    public Spine.Skeleton skeleton
    {
        get
        {
            if (mSkeleton == null)
                mSkeleton = new Spine.Skeleton();
            return mSkeleton;
        }
    }

    void Update()
    {
        state.Update(Time.deltaTime);
    }
}

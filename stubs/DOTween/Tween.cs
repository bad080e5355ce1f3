// Stand-in for DOTween (DG.Tweening): plain frame-driven tweens, enough for the game's scripts.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    /// <summary>
    /// One running animation. It waits its delay, captures its start value, then moves towards
    /// its end value once per loop; OnComplete runs after the last loop.
    /// </summary>
    public abstract class Tween
    {
        internal object mTarget;
        internal float mDuration;
        internal float mDelay;
        internal int mLoops = 1;
        internal LoopType mLoopType = LoopType.Restart;
        internal Ease mEase = Ease.Linear;
        internal TweenCallback mOnComplete;
        internal Sequence mOwner;
        internal bool mKilled;
        internal bool mComplete;

        private bool mStarted;
        private float mDelayLeft;
        private float mElapsed;
        private int mLoopsDone;

        protected Tween(object target, float duration)
        {
            mTarget = target;
            mDuration = duration;
            DOTween.Add(this);
        }

        /// <summary>True when the target is a Unity object that has been destroyed.</summary>
        internal bool IsTargetGone()
        {
            UnityEngine.Object unityTarget = mTarget as UnityEngine.Object;
            return !ReferenceEquals(unityTarget, null) && unityTarget == null;
        }

        internal virtual void Rewind()
        {
            mStarted = false;
            mComplete = false;
            mDelayLeft = mDelay;
            mElapsed = 0f;
            mLoopsDone = 0;
        }

        /// <summary>Captures the start value; runs when the delay is over.</summary>
        protected abstract void Begin();

        /// <summary>Moves the value to position t (0 = start, 1 = end, eased).</summary>
        protected abstract void Apply(float t);

        /// <summary>
        /// Advances by dt. Returns the time left over when the tween finished during this step,
        /// or a negative number while it is still running.
        /// </summary>
        internal virtual float Advance(float dt)
        {
            if (!mStarted)
            {
                mDelayLeft -= dt;
                if (mDelayLeft > 0f)
                {
                    return -1f;
                }
                dt = -mDelayLeft;
                mStarted = true;
                Begin();
            }

            mElapsed += dt;
            while (mElapsed >= mDuration)
            {
                bool last = mLoops >= 0 && mLoopsDone + 1 >= Math.Max(mLoops, 1);
                if (last || mDuration <= 0f)
                {
                    Apply(Position(mLoopsDone, 1f));
                    mComplete = true;
                    return Math.Max(0f, mElapsed - mDuration);
                }
                mElapsed -= mDuration;
                mLoopsDone++;
            }
            Apply(Position(mLoopsDone, mElapsed / mDuration));
            return -1f;
        }

        /// <summary>Jumps to the end value of the last loop.</summary>
        internal virtual void Finish()
        {
            if (!mStarted)
            {
                mStarted = true;
                Begin();
            }
            int lastLoop = mLoops > 0 ? mLoops - 1 : 0;
            Apply(Position(lastLoop, 1f));
            mComplete = true;
        }

        internal void RaiseComplete()
        {
            if (mOnComplete != null)
            {
                mOnComplete();
            }
        }

        private float Position(int loop, float t)
        {
            if (mLoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1f - t;
            }
            return Eased(t);
        }

        private float Eased(float t)
        {
            const float back = 1.70158f;
            switch (mEase)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InBack:
                    return t * t * ((back + 1f) * t - back);
                case Ease.OutBack:
                    float u = t - 1f;
                    return u * u * ((back + 1f) * u + back) + 1f;
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// A tween of one value. The setup function runs when the tween begins: it reads the current
    /// value and returns the setter for a position between 0 and 1.
    /// </summary>
    public class Tweener : Tween
    {
        private readonly Func<Action<float>> mSetup;
        private Action<float> mSetter;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
            : base(target, duration)
        {
            mSetup = setup;
        }

        protected override void Begin()
        {
            mSetter = mSetup();
        }

        protected override void Apply(float t)
        {
            mSetter(t);
        }
    }

    /// <summary>Plays its appended tweens one after another.</summary>
    public class Sequence : Tween
    {
        private readonly List<Tween> mItems = new List<Tween>();
        private int mIndex;

        internal Sequence()
            : base(null, 0f)
        {
        }

        internal void AddItem(Tween t)
        {
            DOTween.Remove(t);
            t.mOwner = this;
            mItems.Add(t);
        }

        protected override void Begin()
        {
        }

        protected override void Apply(float t)
        {
        }

        internal override void Rewind()
        {
            base.Rewind();
            mIndex = 0;
            foreach (Tween item in mItems)
            {
                item.Rewind();
            }
        }

        internal override float Advance(float dt)
        {
            while (mIndex < mItems.Count)
            {
                Tween item = mItems[mIndex];
                if (item.mKilled || item.IsTargetGone())
                {
                    mIndex++;
                    continue;
                }
                float left = item.Advance(dt);
                if (left < 0f)
                {
                    return -1f;
                }
                mIndex++;
                item.RaiseComplete();
                if (mKilled)
                {
                    return -1f;
                }
                dt = left;
            }
            mComplete = true;
            return dt;
        }

        internal override void Finish()
        {
            for (; mIndex < mItems.Count; mIndex++)
            {
                Tween item = mItems[mIndex];
                if (!item.mKilled && !item.IsTargetGone())
                {
                    item.Finish();
                    item.RaiseComplete();
                }
            }
            mComplete = true;
        }
    }

    /// <summary>
    /// Runs every playing tween once a frame from the engine host's Ticked event and forgets them
    /// all when the host resets the world.
    /// </summary>
    public static class DOTween
    {
        private static readonly List<Tween> sPlaying = new List<Tween>();
        private static bool sHooked;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Drops every tween of the target; with complete, they jump to their end first.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in sPlaying.ToArray())
            {
                if (!t.mKilled && ReferenceEquals(t.mTarget, targetOrId))
                {
                    t.mKilled = true;
                    sPlaying.Remove(t);
                    count++;
                    if (complete)
                    {
                        t.Finish();
                        t.RaiseComplete();
                    }
                }
            }
            return count;
        }

        internal static void Add(Tween t)
        {
            if (!sHooked)
            {
                sHooked = true;
                EngineHost.Ticked += Tick;
                EngineHost.Resetting += () => sPlaying.Clear();
            }
            t.Rewind();
            if (!sPlaying.Contains(t))
            {
                sPlaying.Add(t);
            }
        }

        internal static void Remove(Tween t)
        {
            sPlaying.Remove(t);
        }

        private static void Tick(float dt)
        {
            foreach (Tween t in sPlaying.ToArray())
            {
                if (t.mKilled || t.mComplete)
                {
                    continue;
                }
                if (t.IsTargetGone())
                {
                    t.mKilled = true;
                    sPlaying.Remove(t);
                    continue;
                }
                if (t.Advance(dt) >= 0f)
                {
                    sPlaying.Remove(t);
                    t.RaiseComplete();
                }
            }
        }
    }
}

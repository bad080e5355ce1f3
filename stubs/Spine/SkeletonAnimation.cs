// Stand-in for the Spine Unity runtime (Spine.Unity): a skeleton component driven by the frame loop, its data asset and the inspector attribute.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>
    /// Placeholder skeleton data, loaded by Resources from JSON such as Spine/Character.json:
    /// {"slots": ["Bong"], "animations": [{"name": "shoot_tap", "duration": 0.5,
    /// "events": [{"name": "Shoot", "time": 0.25}]}]}. Times are in seconds.
    /// </summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class EventInfo
        {
            public string name;
            public float time;
        }

        [Serializable]
        public class AnimationInfo
        {
            public string name;
            public float duration = 1f;
            public List<EventInfo> events = new List<EventInfo>();
        }

        public List<string> slots = new List<string>();
        public List<AnimationInfo> animations = new List<AnimationInfo>();

        private SkeletonData mData;

        public SkeletonData GetSkeletonData()
        {
            if (mData == null)
            {
                mData = new SkeletonData(this);
            }
            return mData;
        }
    }

    /// <summary>
    /// Plays the skeleton's animations. Each frame the engine calls Update(), which advances the
    /// animation state by Time.deltaTime. Without a data asset every animation plays 1 s with no
    /// events. startingAnimation (set by the scene) plays from Awake.
    /// </summary>
    [RequireComponent(typeof(Renderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;

        private AnimationState mState;
        private Skeleton mSkeleton;
        private SkeletonData mBlankData;

        public AnimationState state
        {
            get
            {
                if (mState == null)
                {
                    mState = new AnimationState(GetData);
                }
                return mState;
            }
        }

        public Skeleton skeleton
        {
            get
            {
                if (mSkeleton == null)
                {
                    mSkeleton = new Skeleton(GetData);
                }
                return mSkeleton;
            }
        }

        /// <summary>The name of the animation on track 0, or null.</summary>
        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.animation.name;
            }
        }

        private SkeletonData GetData()
        {
            if (skeletonDataAsset != null)
            {
                return skeletonDataAsset.GetSkeletonData();
            }
            if (mBlankData == null)
            {
                mBlankData = new SkeletonData(null);
            }
            return mBlankData;
        }

        private void Awake()
        {
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                state.SetAnimation(0, startingAnimation, startingLoop);
            }
        }

        private void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            state.Update(deltaTime);
        }
    }

    /// <summary>Marks a string field as holding an animation name (inspector helper only).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimationAttribute : Attribute
    {
    }
}

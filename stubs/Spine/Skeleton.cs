// Stand-in for the Spine runtime (Spine): skeleton data, skins and attachments as plain lookups.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    /// <summary>An animation: a name, a length in seconds and its events.</summary>
    public class Animation
    {
        public string name;
        public float duration;
        internal List<EventTime> mEvents = new List<EventTime>();

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        internal struct EventTime
        {
            public EventData Data;
            public float Time;
        }
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>One firing of an animation event.</summary>
    public class Event
    {
        public Event(EventData data, float time)
        {
            Data = data;
            Time = time;
        }

        public EventData Data { get; private set; }

        public float Time { get; private set; }
    }

    /// <summary>A blank attachment: only its name, and the sprite a remapped clone was given.</summary>
    public class Attachment
    {
        public Attachment(string name, Sprite sprite = null)
        {
            Name = name;
            Sprite = sprite;
        }

        public string Name { get; private set; }

        public Sprite Sprite { get; private set; }
    }

    public class Skin
    {
        private readonly Dictionary<string, Attachment> mAttachments = new Dictionary<string, Attachment>();

        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The attachment set for the slot, or a blank one of that name.</summary>
        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment found;
            if (mAttachments.TryGetValue(slotIndex + "/" + name, out found))
            {
                return found;
            }
            return new Attachment(name);
        }

        public void SetAttachment(int slotIndex, string name, Attachment attachment)
        {
            mAttachments[slotIndex + "/" + name] = attachment;
        }
    }

    /// <summary>
    /// Animations, slots and skins read from a SkeletonDataAsset; a blank one (no asset) knows no
    /// animations or slots and answers every skin lookup with a blank skin.
    /// </summary>
    public class SkeletonData
    {
        private readonly Dictionary<string, Animation> mAnimations = new Dictionary<string, Animation>();
        private readonly Dictionary<string, Skin> mSkins = new Dictionary<string, Skin>();
        private readonly List<string> mSlots = new List<string>();

        internal SkeletonData(Spine.Unity.SkeletonDataAsset asset)
        {
            if (asset == null)
            {
                return;
            }
            if (asset.slots != null)
            {
                mSlots.AddRange(asset.slots);
            }
            if (asset.animations == null)
            {
                return;
            }
            foreach (Spine.Unity.SkeletonDataAsset.AnimationInfo info in asset.animations)
            {
                Animation animation = new Animation(info.name, info.duration);
                if (info.events != null)
                {
                    foreach (Spine.Unity.SkeletonDataAsset.EventInfo e in info.events)
                    {
                        animation.mEvents.Add(new Animation.EventTime { Data = new EventData(e.name), Time = e.time });
                    }
                }
                mAnimations[info.name] = animation;
            }
        }

        /// <summary>The named animation; an unknown name plays 1 s with no events.</summary>
        internal Animation FindAnimation(string name)
        {
            Animation found;
            if (name != null && mAnimations.TryGetValue(name, out found))
            {
                return found;
            }
            return new Animation(name, 1f);
        }

        public Skin FindSkin(string skinName)
        {
            Skin skin;
            if (!mSkins.TryGetValue(skinName, out skin))
            {
                skin = new Skin(skinName);
                mSkins[skinName] = skin;
            }
            return skin;
        }

        internal int FindSlotIndex(string slotName)
        {
            return mSlots.IndexOf(slotName);
        }
    }

    public class Skeleton
    {
        private readonly Func<SkeletonData> mData;

        internal Skeleton(Func<SkeletonData> data)
        {
            mData = data;
        }

        public SkeletonData Data
        {
            get { return mData(); }
        }

        public Skin Skin { get; private set; }

        public int FindSlotIndex(string slotName)
        {
            return Data.FindSlotIndex(slotName);
        }

        public void SetSkin(Skin newSkin)
        {
            Skin = newSkin;
        }

        public void SetSlotsToSetupPose()
        {
        }
    }
}

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class AttachmentCloneExtensions
    {
        /// <summary>A copy of the attachment that shows the given sprite.</summary>
        public static Attachment GetRemappedClone(this Attachment o, Sprite sprite, Material sourceMaterial, bool premultiplyAlpha = true)
        {
            return new Attachment(o.Name, sprite);
        }
    }
}

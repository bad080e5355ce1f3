// Stand-in for the Unity engine (UnityEngine.Animator, AnimationClip, AnimationEvent, RuntimeAnimatorController): plain C#, enough for the game's scripts to run.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A call made when a clip's play time reaches <see cref="time"/>:
    /// gameObject.SendMessage(functionName, stringParameter).
    /// </summary>
    [System.Serializable]
    public class AnimationEvent
    {
        [SerializeField]
        private float m_Time;

        [SerializeField]
        private string m_FunctionName = "";

        [SerializeField]
        private string m_StringParameter = "";

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public string functionName
        {
            get { return m_FunctionName; }
            set { m_FunctionName = value; }
        }

        public string stringParameter
        {
            get { return m_StringParameter; }
            set { m_StringParameter = value; }
        }
    }

    /// <summary>
    /// An asset: a named stretch of time with events. Nothing is animated; only the timing and
    /// the events matter. Prefab JSON: {"name": "BasketDie", "length": 0.5, "loop": false}.
    /// </summary>
    public class AnimationClip : Object
    {
        [SerializeField]
        private float m_Length = 1f;

        [SerializeField]
        private bool m_Loop;

        [SerializeField]
        private List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length
        {
            get { return m_Length; }
        }

        public bool isLooping
        {
            get { return m_Loop; }
        }

        /// <summary>
        /// The events in time order (a copy).
        /// </summary>
        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
        }

        /// <summary>
        /// Adds the event after every event with a time not later than its own.
        /// </summary>
        public void AddEvent(AnimationEvent evt)
        {
            int index = m_Events.Count;
            while (index > 0 && m_Events[index - 1].time > evt.time)
            {
                --index;
            }
            m_Events.Insert(index, evt);
        }
    }

    /// <summary>
    /// An asset holding an Animator's clips. Prefab JSON: {"clips": [{...clip...}]}.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        [SerializeField]
        private AnimationClip[] m_Clips = new AnimationClip[0];

        public AnimationClip[] animationClips
        {
            get { return m_Clips; }
        }
    }

    /// <summary>
    /// Plays one clip at a time: Play starts the clip whose name matches (state name = clip name)
    /// from time 0; each Update advances it by Time.deltaTime and fires the clip's events whose
    /// time was reached. A looping clip starts over (and fires its events again); any other clip
    /// stops at its end. Nothing plays until Play is called.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField]
        private RuntimeAnimatorController m_Controller;

        [System.NonSerialized]
        private AnimationClip mClip;

        [System.NonSerialized]
        private float mTime;

        // True until the events at the clip's start have been fired.
        [System.NonSerialized]
        private bool mAtStart;

        // Counts Play calls, so an event handler that plays another clip ends the old clip's pass.
        [System.NonSerialized]
        private int mPlayCount;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        /// <summary>
        /// A stable hash of the name (FNV-1a), the same in every run.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public void Play(string stateName)
        {
            Play(StringToHash(stateName));
        }

        public void Play(int stateNameHash)
        {
            if (m_Controller == null)
            {
                return;
            }
            foreach (AnimationClip clip in m_Controller.animationClips)
            {
                if (StringToHash(clip.name) == stateNameHash)
                {
                    mClip = clip;
                    mTime = 0f;
                    mAtStart = true;
                    ++mPlayCount;
                    return;
                }
            }
            Debug.LogWarning("Animator on " + name + ": no clip for state hash " + stateNameHash);
        }

        private void Update()
        {
            float remaining = Time.deltaTime;
            while (mClip != null)
            {
                AnimationClip clip = mClip;
                float from = mTime;
                bool atStart = mAtStart;
                float end = from + remaining;
                bool reachedEnd = end >= clip.length;
                if (reachedEnd)
                {
                    end = clip.length;
                }
                remaining -= end - from;
                mTime = end;
                mAtStart = false;
                if (reachedEnd)
                {
                    if (clip.isLooping && clip.length > 0f)
                    {
                        mTime = 0f;
                        mAtStart = true;
                    }
                    else
                    {
                        mClip = null;
                    }
                }
                if (!FireEvents(clip, from, end, atStart) || !reachedEnd || remaining <= 0f)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Fires the events with from &lt; time &lt;= to (from &lt;= time when the clip has just
        /// started). Returns false, having stopped, when a handler played another clip or
        /// disabled the animator or its object.
        /// </summary>
        private bool FireEvents(AnimationClip clip, float from, float to, bool includeFrom)
        {
            int playCount = mPlayCount;
            foreach (AnimationEvent evt in clip.events)
            {
                bool afterFrom = includeFrom ? evt.time >= from : evt.time > from;
                if (afterFrom && evt.time <= to)
                {
                    gameObject.SendMessage(evt.functionName, evt.stringParameter);
                    if (playCount != mPlayCount || !enabled || !gameObject.activeInHierarchy)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}

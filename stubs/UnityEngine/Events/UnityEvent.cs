// Stand-in for the Unity engine (UnityEngine.Events): plain C#, enough for the game's scripts to run.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Base of every event type. Instantiate gives fields of these types a fresh instance, so
    /// listeners added at run time stay with the object they were added to.
    /// </summary>
    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        [System.NonSerialized]
        private List<UnityAction> mCalls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            mCalls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            mCalls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            mCalls.Clear();
        }

        /// <summary>
        /// Calls the listeners in the order they were added; a listener added or removed during
        /// the call takes effect from the next call.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction call in mCalls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        [System.NonSerialized]
        private List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            mCalls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            mCalls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            mCalls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in mCalls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour, coroutines, the script life cycle): plain C#, enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        public override string name
        {
            get { return ReferenceEquals(mGameObject, null) ? base.name : mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { mGameObject.SendMessage(methodName, value); }
    }

    /// <summary>
    /// A component with the script life cycle (see LifeCycle) and an enabled flag.
    /// </summary>
    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        internal bool mAwoken;
        internal bool mStarted;
        internal bool mEnableCalled;

        /// <summary>
        /// Changing it runs OnEnable/OnDisable when the object is active in the started scene.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    LifeCycle.EnabledChanged(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine at once up to its first yield; fails (null) on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (gameObject.mIsAsset || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.mDone = true;
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutine.Stop(this, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutine.Stop(this, null);
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>
    /// Waits scaled game time.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    /// <summary>
    /// Resumes after LateUpdate of the same frame.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Checked once a frame, after Update.
    /// </summary>
    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> mPredicate;

        public WaitUntil(Func<bool> predicate)
        {
            mPredicate = predicate;
        }
    }

    /// <summary>
    /// A running routine: a stack of enumerators (a yielded IEnumerator runs nested) and what
    /// the top one waits for. The running ones are resumed by EngineHost.Step.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> sRunning = new List<Coroutine>();

        private readonly MonoBehaviour mOwner;
        private readonly IEnumerator mRoutine;
        private readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        private object mWait;
        private float mResumeAt;
        private int mYieldFrame;
        internal bool mDone;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mRoutine = routine;
            mStack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            sRunning.Add(c);
            c.Advance();
            return c;
        }

        /// <summary>
        /// Stops the owner's routines (all of them when routine is null).
        /// </summary>
        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in sRunning)
            {
                if (ReferenceEquals(c.mOwner, owner) && (routine == null || ReferenceEquals(c.mRoutine, routine)))
                {
                    c.mDone = true;
                }
            }
        }

        internal static void Clear()
        {
            sRunning.Clear();
        }

        /// <summary>
        /// After Update (endOfFrame false): every wait but WaitForEndOfFrame that is over, no
        /// earlier than the frame after the yield. After LateUpdate: the WaitForEndOfFrame ones.
        /// </summary>
        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine c in sRunning.ToArray())
            {
                if (c.mDone || c.mOwner.mDestroyed || !c.mOwner.gameObject.activeInHierarchy)
                {
                    c.mDone = true;
                    continue;
                }
                bool atEnd = c.mWait is WaitForEndOfFrame;
                if (atEnd == endOfFrame && (atEnd || c.mYieldFrame < Time.frameCount))
                {
                    LifeCycle.Guard(c.mOwner.GetType().Name + " coroutine", () =>
                    {
                        if (c.IsReady())
                        {
                            c.Advance();
                        }
                    });
                }
            }
            sRunning.RemoveAll(c => c.mDone);
        }

        private bool IsReady()
        {
            if (mWait is WaitForSeconds)
            {
                return Time.time >= mResumeAt;
            }
            if (mWait is Coroutine)
            {
                return ((Coroutine)mWait).mDone;
            }
            if (mWait is WaitUntil)
            {
                return ((WaitUntil)mWait).mPredicate();
            }
            return true;
        }

        private void Advance()
        {
            while (!mDone && mStack.Count > 0)
            {
                IEnumerator top = mStack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LifeCycle.Report(mOwner.GetType().Name + " coroutine", e);
                    break;
                }
                if (!more)
                {
                    mStack.Pop();
                }
                else if (top.Current is IEnumerator)
                {
                    mStack.Push((IEnumerator)top.Current);
                }
                else
                {
                    mWait = top.Current;
                    mYieldFrame = Time.frameCount;
                    if (mWait is WaitForSeconds)
                    {
                        mResumeAt = Time.time + ((WaitForSeconds)mWait).mSeconds;
                    }
                    return;
                }
            }
            mDone = true;
        }
    }

    /// <summary>
    /// The script life cycle, by reflection on every Behaviour (private methods too): Awake the
    /// first time the object is active in the started scene; OnEnable/OnDisable on each
    /// (de)activation and enabled change; Start once before the first Update (an IEnumerator
    /// Start runs as a coroutine); Update, FixedUpdate, LateUpdate while enabled and active;
    /// OnDestroy when destroyed after Awake. A script's exception is printed to standard error
    /// and the frame goes on, as in Unity.
    /// </summary>
    internal static class LifeCycle
    {
        private static readonly Dictionary<(Type, string, Type), MethodInfo> sMethods = new Dictionary<(Type, string, Type), MethodInfo>();

        /// <summary>
        /// The scene's behaviours that have had Awake, in Awake order.
        /// </summary>
        internal static readonly List<Behaviour> sAwake = new List<Behaviour>();

        /// <summary>
        /// The most derived instance method of that name (private too) taking arg, or nothing
        /// when argType is null.
        /// </summary>
        private static MethodInfo Find(Type type, string name, Type argType)
        {
            MethodInfo found;
            if (!sMethods.TryGetValue((type, name, argType), out found))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; found == null && t != typeof(Behaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(flags))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (m.Name == name && (argType == null ? ps.Length == 0
                            : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType)))
                        {
                            found = m;
                            break;
                        }
                    }
                }
                sMethods[(type, name, argType)] = found;
            }
            return found;
        }

        internal static object Call(Behaviour b, string name, object arg = null, Type argType = null)
        {
            MethodInfo m = Find(b.GetType(), name, argType);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(b, argType == null ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(b.GetType().Name + "." + name, e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>
        /// A method of that name taking the value (or taking nothing), private too.
        /// </summary>
        internal static void SendMessage(Behaviour b, string name, object value)
        {
            Type argType = value == null ? typeof(object) : value.GetType();
            if (Find(b.GetType(), name, argType) != null)
            {
                Call(b, name, value, argType);
            }
            else
            {
                Call(b, name);
            }
        }

        internal static void Report(string where, Exception e)
        {
            Console.Error.WriteLine("Exception in " + where + ": " + e);
        }

        /// <summary>
        /// For calls into scripts that do not go through reflection.
        /// </summary>
        internal static void Guard(string where, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(where, e);
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (World.sStarted && !go.mIsAsset && !go.mDestroyed && go.activeInHierarchy != wasActive)
            {
                if (wasActive)
                {
                    DeactivateTree(go);
                }
                else
                {
                    ActivateTree(go);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            GameObject go = b.mGameObject;
            if (World.sStarted && !ReferenceEquals(go, null) && !go.mIsAsset && !b.mDestroyed && go.activeInHierarchy)
            {
                if (b.enabled)
                {
                    Activate(b);
                }
                else
                {
                    Deactivate(b);
                }
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c is Behaviour && go.activeInHierarchy)
                {
                    Activate((Behaviour)c);
                }
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                if (child.gameObject.mActiveSelf && go.activeInHierarchy)
                {
                    ActivateTree(child.gameObject);
                }
            }
        }

        internal static void Activate(Behaviour b)
        {
            if (!b.mAwoken && !b.mDestroyed)
            {
                b.mAwoken = true;
                sAwake.Add(b);
                Call(b, "Awake");
            }
            if (b.enabled && !b.mEnableCalled && !b.mDestroyed && b.gameObject.activeInHierarchy)
            {
                b.mEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c is Behaviour)
                {
                    Deactivate((Behaviour)c);
                }
                if (c is MonoBehaviour)
                {
                    Coroutine.Stop((MonoBehaviour)c, null);
                }
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                if (child.gameObject.mActiveSelf)
                {
                    DeactivateTree(child.gameObject);
                }
            }
        }

        internal static void Deactivate(Behaviour b)
        {
            if (b.mEnableCalled)
            {
                b.mEnableCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void Destroyed(Behaviour b, bool callOnDestroy)
        {
            if (b is MonoBehaviour)
            {
                Coroutine.Stop((MonoBehaviour)b, null);
            }
            if (b.mAwoken && !b.mDestroyed)
            {
                World.RemoveRef(sAwake, b);
                if (callOnDestroy)
                {
                    Call(b, "OnDestroy");
                }
            }
        }

        /// <summary>
        /// Start for every live behaviour that has not started; those added meanwhile start
        /// next frame.
        /// </summary>
        internal static void RunStarts()
        {
            foreach (Behaviour b in sAwake.ToArray())
            {
                if (!b.mStarted && b.mEnableCalled && !b.mDestroyed)
                {
                    b.mStarted = true;
                    IEnumerator routine = Call(b, "Start") as IEnumerator;
                    if (routine != null && b is MonoBehaviour && b.mEnableCalled)
                    {
                        Coroutine.Start((MonoBehaviour)b, routine);
                    }
                }
            }
        }

        /// <summary>
        /// A hook (Update, FixedUpdate, LateUpdate, OnApplicationFocus...) on every started
        /// behaviour that is enabled on an active object.
        /// </summary>
        internal static void Run(string hook, object arg = null, Type argType = null)
        {
            foreach (Behaviour b in sAwake.ToArray())
            {
                if (b.mStarted && b.mEnableCalled && !b.mDestroyed)
                {
                    Call(b, hook, arg, argType);
                }
            }
        }
    }
}

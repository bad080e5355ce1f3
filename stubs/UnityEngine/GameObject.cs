// Stand-in for the Unity engine (UnityEngine.GameObject and the scene it lives in): plain C#, enough for the game's scripts to run.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A name, a tag, an active flag, a RectTransform and components. Objects built by the
    /// prefab loader (and clones while being built) are assets: outside the scene, no life cycle.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mIsAsset;
        private readonly RectTransform mTransform = new RectTransform();

        /// <summary>
        /// A new scene root.
        /// </summary>
        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        private GameObject(string name, bool asset)
        {
            this.name = name;
            mIsAsset = asset;
            Attach(mTransform);
            if (!asset)
            {
                World.sRoots.Add(this);
            }
        }

        /// <summary>
        /// An object outside the scene, until World.Place brings it in.
        /// </summary>
        internal static GameObject CreateDetached(string name)
        {
            return new GameObject(name, true);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = mTransform; t != null; t = t.mParent)
                {
                    if (!t.gameObject.mActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Runs OnEnable/OnDisable (and Awake the first time) down the hierarchy when the
        /// active-in-hierarchy state changes; deactivation stops the coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            mActiveSelf = value;
            LifeCycle.ActivationChanged(this, wasActive);
        }

        internal void Attach(Component c)
        {
            c.mGameObject = this;
            mComponents.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds [RequireComponent] types first. In the started scene the new component gets its
        /// blank placeholders, then Awake/OnEnable at once if the object is active.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform))
            {
                return mTransform;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (World.sStarted && !mIsAsset)
            {
                Placeholders.Fill(c, 0);
                if (c is Behaviour && activeInHierarchy)
                {
                    LifeCycle.Activate((Behaviour)c);
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            T[] found = GetComponents<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public Component GetComponent(Type type)
        {
            return mComponents.Find(c => type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in mComponents)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Depth first over this object and its descendants; inactive ones only when asked.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                Collect(this, list, includeInactive);
            }
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.mTransform.mChildren)
            {
                if (includeInactive || child.gameObject.mActiveSelf)
                {
                    Collect(child.gameObject, list, includeInactive);
                }
            }
        }

        /// <summary>
        /// Calls methodName (private too) with the value, or without arguments, on every
        /// Behaviour of this object, enabled or not; an inactive object gets nothing.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (activeInHierarchy)
            {
                foreach (Component c in mComponents.ToArray())
                {
                    if (c is Behaviour && !c.mDestroyed)
                    {
                        LifeCycle.SendMessage((Behaviour)c, methodName, value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The scene: its root objects in creation order, whether it has started, and the objects
    /// to destroy at the end of the frame.
    /// </summary>
    internal static class World
    {
        internal static readonly List<GameObject> sRoots = new List<GameObject>();
        internal static readonly List<Object> sToDestroy = new List<Object>();
        internal static bool sStarted;

        /// <summary>
        /// Scene objects depth first from the roots; inactive ones only when asked.
        /// </summary>
        internal static List<GameObject> AllObjects(bool includeInactive)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject root in sRoots)
            {
                Collect(root, includeInactive, result);
            }
            return result;
        }

        private static void Collect(GameObject go, bool includeInactive, List<GameObject> result)
        {
            if (includeInactive || go.mActiveSelf)
            {
                result.Add(go);
                foreach (Transform child in go.transform.mChildren)
                {
                    Collect(child.gameObject, includeInactive, result);
                }
            }
        }

        /// <summary>
        /// Brings a detached hierarchy under parent (or to the scene roots); it stays an asset
        /// only under an asset parent.
        /// </summary>
        internal static void Place(GameObject go, Transform parent)
        {
            SetAsset(go, !ReferenceEquals(parent, null) && parent.gameObject.mIsAsset);
            go.transform.AttachRaw(parent);
        }

        private static void SetAsset(GameObject go, bool asset)
        {
            go.mIsAsset = asset;
            foreach (Transform child in go.transform.mChildren)
            {
                SetAsset(child.gameObject, asset);
            }
        }

        internal static void ActivateIfLive(GameObject go)
        {
            if (sStarted && !go.mIsAsset && go.activeInHierarchy)
            {
                LifeCycle.ActivateTree(go);
            }
        }

        /// <summary>
        /// End of frame: OnDisable, OnDestroy, then the object leaves its parent and compares
        /// equal to null.
        /// </summary>
        internal static void DestroyPending()
        {
            while (sToDestroy.Count > 0)
            {
                Object obj = sToDestroy[0];
                sToDestroy.RemoveAt(0);
                GameObject go = obj as GameObject;
                if (obj.mDestroyed || obj is Transform)
                {
                    continue;
                }
                if (go != null)
                {
                    LifeCycle.DeactivateTree(go);
                    MarkDestroyed(go, true);
                    go.transform.DetachRaw();
                }
                else if (obj is Component)
                {
                    Component c = (Component)obj;
                    if (c is Behaviour)
                    {
                        LifeCycle.Deactivate((Behaviour)c);
                    }
                    DestroyComponent(c, true);
                    RemoveRef(c.gameObject.mComponents, c);
                }
                obj.mDestroyed = true;
            }
        }

        /// <summary>
        /// Marks a hierarchy destroyed; OnDestroy runs (when asked) for the behaviours that had Awake.
        /// </summary>
        internal static void MarkDestroyed(GameObject go, bool callOnDestroy)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                DestroyComponent(c, callOnDestroy);
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                MarkDestroyed(child.gameObject, callOnDestroy);
            }
            go.mDestroyed = true;
        }

        private static void DestroyComponent(Component c, bool callOnDestroy)
        {
            if (c is Behaviour)
            {
                LifeCycle.Destroyed((Behaviour)c, callOnDestroy);
            }
            c.mDestroyed = true;
        }

        /// <summary>
        /// Reset: every scene object is marked destroyed without running any script.
        /// </summary>
        internal static void Clear()
        {
            foreach (GameObject root in sRoots)
            {
                MarkDestroyed(root, false);
            }
            sRoots.Clear();
            sToDestroy.Clear();
            sStarted = false;
        }

        /// <summary>
        /// By reference: destroyed objects all Equals null, so List.Remove could pick the wrong one.
        /// </summary>
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int index = list.FindIndex(x => ReferenceEquals(x, item));
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }
    }
}

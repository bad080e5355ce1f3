// Stand-in for the Unity engine: EngineHost is this stand-in's own host API (not Unity's), used by the example and the tests to run frames and feed input.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own host API (Unity has no such class). The host builds scene objects
    /// with new GameObject / AddComponent / Instantiate, sets their references, then calls Step
    /// once per frame. Nothing runs before the first Step: it fills the blank placeholders of
    /// every scene component and starts the scene (Awake/OnEnable of the active objects).
    /// </summary>
    public static class EngineHost
    {
        private static double sPendingFixedTime;

        /// <summary>
        /// Raised by Reset after the world is cleared, for stand-ins and singletons to drop their state.
        /// </summary>
        public static event Action Resetting;

        /// <summary>
        /// Raised once a frame after Update (and its coroutines) with Time.deltaTime.
        /// </summary>
        public static event Action<float> Ticked;

        /// <summary>
        /// When set, Debug.Log* print to standard output.
        /// </summary>
        public static bool Verbose { get; set; }

        /// <summary>
        /// The scene's root objects in creation order (a copy).
        /// </summary>
        public static IEnumerable<GameObject> Roots { get { return World.sRoots.ToArray(); } }

        /// <summary>
        /// "Root/Child/Child", with "#i" after a name that several siblings share (i counts
        /// those siblings from 0, in order), so each row of a list has a path of its own.
        /// </summary>
        public static string PathOf(GameObject go)
        {
            Transform parent = go.transform.mParent;
            List<GameObject> siblings = new List<GameObject>();
            if (parent == null)
            {
                siblings.AddRange(World.sRoots);
            }
            else
            {
                for (int i = 0; i < parent.childCount; ++i)
                {
                    siblings.Add(parent.GetChild(i).gameObject);
                }
            }
            List<GameObject> namesakes = siblings.FindAll(s => s.name == go.name);
            string name = namesakes.Count > 1 ? go.name + "#" + namesakes.IndexOf(go) : go.name;
            return parent == null ? name : PathOf(parent.gameObject) + "/" + name;
        }

        /// <summary>
        /// Destroys every scene object (no script runs), clears the Resources cache, coroutines,
        /// pointers and time, reseeds Random with 0, then raises Resetting. The scene is not
        /// started again until the next Step.
        /// </summary>
        public static void Reset()
        {
            World.Clear();
            LifeCycle.sAwake.Clear();
            Coroutine.Clear();
            Resources.ClearCache();
            Input.sPressed.Clear();
            Time.Reset();
            Random.InitState(0);
            sPendingFixedTime = 0;
            if (Resetting != null)
            {
                Resetting();
            }
        }

        /// <summary>
        /// One frame of dt seconds: start the scene if needed; advance Time; Start; fixed steps
        /// of Time.fixedDeltaTime (FixedUpdate, then Physics2D); Update; coroutines; Ticked;
        /// LateUpdate; WaitForEndOfFrame coroutines; destroys.
        /// </summary>
        public static void Step(float dt)
        {
            if (!World.sStarted)
            {
                StartScene();
            }
            Time.Advance(dt);
            LifeCycle.RunStarts();

            float frameDelta = Time.deltaTime;
            float fixedStep = Time.fixedDeltaTime;
            sPendingFixedTime += frameDelta;
            while (fixedStep > 0f && sPendingFixedTime >= fixedStep - 1e-6)
            {
                sPendingFixedTime -= fixedStep;
                Time.SetDeltaTime(fixedStep);
                LifeCycle.Run("FixedUpdate");
                Physics2D.Simulate(fixedStep);
            }
            Time.SetDeltaTime(frameDelta);

            LifeCycle.Run("Update");
            Coroutine.Run(false);
            if (Ticked != null)
            {
                foreach (Action<float> listener in Ticked.GetInvocationList())
                {
                    LifeCycle.Guard("Ticked", () => listener(frameDelta));
                }
            }
            LifeCycle.Run("LateUpdate");
            Coroutine.Run(true);
            World.DestroyPending();
        }

        private static void StartScene()
        {
            Placeholders.FillScene();
            World.sStarted = true;
            foreach (GameObject root in World.sRoots.ToArray())
            {
                if (root.mActiveSelf && !root.mDestroyed)
                {
                    LifeCycle.ActivateTree(root);
                }
            }
        }

        /// <summary>
        /// A pointer goes down on target (null: on nothing): IPointerDownHandler on its
        /// components; Input.touches shows the pointer until Release.
        /// </summary>
        public static void Press(GameObject target, Vector2 screenPos, int pointerId = 0)
        {
            Input.sPressed[pointerId] = screenPos;
            Dispatch<IPointerDownHandler>(target, screenPos, pointerId, (h, e) => h.OnPointerDown(e));
        }

        public static void Drag(GameObject target, Vector2 screenPos, int pointerId = 0)
        {
            if (Input.sPressed.ContainsKey(pointerId))
            {
                Input.sPressed[pointerId] = screenPos;
            }
            Dispatch<IDragHandler>(target, screenPos, pointerId, (h, e) => h.OnDrag(e));
        }

        public static void Release(GameObject target, Vector2 screenPos, int pointerId = 0)
        {
            Input.sPressed.Remove(pointerId);
            Dispatch<IPointerUpHandler>(target, screenPos, pointerId, (h, e) => h.OnPointerUp(e));
        }

        /// <summary>
        /// On an active target: an interactable, enabled Button gets onClick.Invoke(), and every
        /// enabled IPointerClickHandler is called unless the target has a disabled Collider2D.
        /// As in Unity, the handlers are gathered before any is called, so they are still called
        /// when onClick closes the target's popup. Returns whether anything took the click.
        /// </summary>
        public static bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            Collider2D collider = target.GetComponent<Collider2D>();
            List<IPointerClickHandler> handlers = new List<IPointerClickHandler>();
            if (collider == null || collider.enabled)
            {
                handlers.AddRange(Array.FindAll(target.GetComponents<IPointerClickHandler>(), h => !(h is Behaviour) || ((Behaviour)h).enabled));
            }
            Button button = target.GetComponent<Button>();
            bool taken = button != null && button.interactable && button.enabled;
            if (taken)
            {
                LifeCycle.Guard("Click " + PathOf(target), () => button.onClick.Invoke());
            }
            PointerEventData data = new PointerEventData();
            foreach (IPointerClickHandler handler in handlers)
            {
                LifeCycle.Guard("IPointerClickHandler " + PathOf(target), () => handler.OnPointerClick(data));
            }
            return taken || handlers.Count > 0;
        }

        private static bool Dispatch<T>(GameObject target, Vector2 screenPos, int pointerId, Action<T, PointerEventData> call)
        {
            bool taken = false;
            if (target != null && target.activeInHierarchy)
            {
                PointerEventData data = new PointerEventData();
                data.position = screenPos;
                data.pointerId = pointerId;
                foreach (T handler in target.GetComponents<T>())
                {
                    Behaviour b = handler as Behaviour;
                    if (b == null || b.enabled)
                    {
                        LifeCycle.Guard(typeof(T).Name + " " + PathOf(target), () => call(handler, data));
                        taken = true;
                    }
                }
            }
            return taken;
        }

        /// <summary>
        /// OnApplicationFocus(hasFocus), then OnApplicationPause(!hasFocus), on every started
        /// behaviour that is enabled on an active object (Quit: OnApplicationQuit likewise).
        /// </summary>
        public static void Focus(bool hasFocus)
        {
            LifeCycle.Run("OnApplicationFocus", hasFocus, typeof(bool));
            LifeCycle.Run("OnApplicationPause", !hasFocus, typeof(bool));
        }

        public static void Quit()
        {
            LifeCycle.Run("OnApplicationQuit");
        }
    }
}

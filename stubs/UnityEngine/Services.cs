// Stand-in for the Unity engine (UnityEngine.Time, Screen, Camera, Input, Debug, Application, Handheld, attributes): plain C#, enough for the game's scripts to run.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Advanced only by EngineHost.Step. During FixedUpdate deltaTime is fixedDeltaTime.
    /// </summary>
    public static class Time
    {
        private static double sTime;

        public static float time { get { return (float)sTime; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; }
        public static float timeScale { get; set; }
        public static int frameCount { get; private set; }

        static Time()
        {
            Reset();
        }

        internal static void Advance(float dt)
        {
            ++frameCount;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            sTime += deltaTime;
        }

        internal static void SetDeltaTime(float dt)
        {
            deltaTime = dt;
        }

        internal static void Reset()
        {
            sTime = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is fixed at 1080 by 1920 in this stub, whereas Unity reports the size of the
        /// real window or device.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    /// <summary>
    /// Orthographic: the screen's height covers 2 * orthographicSize world units around the
    /// camera's position.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 9.6f;

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera", else the first one.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in World.AllObjects(false))
                {
                    Camera cam = go.GetComponent<Camera>();
                    // Unlike Unity, which returns null when no enabled camera is tagged
                    // "MainCamera", this stub falls back to the first enabled camera it finds.
                    if (cam != null && cam.enabled && (go.tag == "MainCamera" || first == null))
                    {
                        first = cam;
                        if (go.tag == "MainCamera")
                        {
                            break;
                        }
                    }
                }
                return first;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // This stub always uses orthographic math, ignoring both the orthographic flag and the
            // camera's rotation. Unity also handles perspective cameras.
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 pos = transform.position;
            return new Vector3(pos.x + (position.x - Screen.width * 0.5f) * unitsPerPixel,
                pos.y + (position.y - Screen.height * 0.5f) * unitsPerPixel, pos.z + position.z);
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    /// <summary>
    /// One touch per pointer pressed through EngineHost.Press and not yet released.
    /// </summary>
    public static class Input
    {
        internal static readonly SortedDictionary<int, Vector2> sPressed = new SortedDictionary<int, Vector2>();

        public static Touch[] touches
        {
            get
            {
                List<Touch> list = new List<Touch>();
                foreach (KeyValuePair<int, Vector2> pair in sPressed)
                {
                    list.Add(new Touch { fingerId = pair.Key, position = pair.Value });
                }
                return list.ToArray();
            }
        }
    }

    /// <summary>
    /// Prints to standard output only when EngineHost.Verbose is set.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Print("", message); }
        public static void LogWarning(object message) { Print("Warning: ", message); }
        public static void LogError(object message) { Print("Error: ", message); }

        private static void Print(string prefix, object message)
        {
            if (EngineHost.Verbose)
            {
                Console.WriteLine(prefix + message);
            }
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// The environment variable UNITY_PERSISTENT_DATA_PATH (read on every call), else ./save;
        /// made absolute and created when missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "./save" : path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// This stub always reports a local network, whereas Unity reports the device's actual
        /// connection state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void OpenURL(string url)
        {
            // This stub prints the URL to standard output instead of opening it, as Unity would.
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("Vibrate");
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8f)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    /// <summary>
    /// AddComponent adds the required type first when the object lacks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}

using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// Plain (non-Unity) singleton, created on first use. The instance is dropped when the host
    /// resets the world, so the next use starts from a fresh one.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T sInstance;

        static Singleton()
        {
            EngineHost.Resetting += () => sInstance = null;
        }

        public static T instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new T();
                }
                return sInstance;
            }
        }
    }
}

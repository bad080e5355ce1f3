using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// A scene object reached as T.instance. It is looked up lazily, inactive objects included,
    /// whenever the cached one is missing or destroyed.
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T sInstance;

        public static T instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = FindObjectOfType<T>(true);
                }
                return sInstance;
            }
        }
    }
}

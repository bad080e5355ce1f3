using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// A UI scene object reached as T.instance, looked up the same way as SingletonMono.
    /// </summary>
    public class SingletonUI<T> : AFramework.UI.UIBehaviour where T : MonoBehaviour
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

using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// A UI scene object reached as T.instance, through the same lookup as SingletonMono.
    /// </summary>
    public class SingletonUI<T> : AFramework.UI.UIBehaviour where T : MonoBehaviour
    {
        public static T instance
        {
            get { return SingletonMono<T>.instance; }
        }
    }
}

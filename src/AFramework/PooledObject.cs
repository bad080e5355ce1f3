using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// An object made by an ObjectPool. It stays a child of the pool's transform while in use;
    /// ReturnToPool frees it for the next GetObject.
    /// </summary>
    public class PooledObject : MonoBehaviour
    {
        /// <summary>
        /// Set by the pool that made this object; not serialized, so clones never share it.
        /// </summary>
        internal ObjectPool Pool;

        public void ReturnToPool()
        {
            gameObject.SetActive(false);
            // Only moved when it was taken elsewhere, so returning keeps the pool's child order.
            if (Pool != null && transform.parent != Pool.transform)
            {
                transform.SetParent(Pool.transform, false);
            }
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// One pool per prefab: a scene object named "Pool_&lt;prefab name&gt;" whose children are
    /// the pooled copies. An inactive child is free; GetObject activates one and makes a new copy
    /// when all are in use.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        private static Dictionary<PooledObject, ObjectPool> sPools = new Dictionary<PooledObject, ObjectPool>();

        private PooledObject mPrefab;
        private List<PooledObject> mObjects = new List<PooledObject>();

        static ObjectPool()
        {
            EngineHost.Resetting += () => sPools.Clear();
        }

        /// <summary>
        /// Makes sure the prefab's pool holds at least count copies.
        /// </summary>
        public static void CachePool(PooledObject prefab, int count)
        {
            ObjectPool pool = GetPool(prefab);
            while (pool.mObjects.Count < count)
            {
                pool.CreateObject();
            }
        }

        public static ObjectPool GetPool(PooledObject prefab)
        {
            ObjectPool pool;
            if (!sPools.TryGetValue(prefab, out pool) || pool == null)
            {
                pool = new GameObject("Pool_" + prefab.name).AddComponent<ObjectPool>();
                pool.mPrefab = prefab;
                sPools[prefab] = pool;
            }
            return pool;
        }

        public PooledObject GetObject()
        {
            PooledObject free = mObjects.Find(obj => obj != null && !obj.gameObject.activeSelf);
            if (free == null)
            {
                free = CreateObject();
            }
            free.gameObject.SetActive(true);
            return free;
        }

        private PooledObject CreateObject()
        {
            PooledObject obj = Instantiate(mPrefab, transform);
            obj.Pool = this;
            obj.gameObject.SetActive(false);
            mObjects.Add(obj);
            return obj;
        }
    }
}

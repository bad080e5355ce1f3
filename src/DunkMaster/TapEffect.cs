/*
 * Plays a pooled hit particle at a screen tap. CreateTapEffect converts the screen point to world
 * space 5 units in front of the main camera, jitters it by up to 0.1 units on x and y, and starts
 * a coroutine that returns the effect to the pool once the particles and their children are no
 * longer alive.
 */
using UnityEngine;
using System.Collections;
using AFramework;

namespace DunkMaster
{
    public class TapEffect : PooledObject
    {
        private static TapEffect sPrefab;
        private ParticleSystem mParticle;

        private void Awake()
        {
            mParticle = GetComponent<ParticleSystem>();
        }

        public static void InitCache(int cacheNum)
        {
            sPrefab = Resources.Load<TapEffect>("Prefabs/Effect/CFXM3_Hit_Light_A_Air");
            ObjectPool.CachePool(sPrefab, cacheNum);
        }

        IEnumerator CheckIfAlive()
        {
            while (true)
            {
                // Polled every half second, so a finished effect can stay out of the pool for up
                // to 0.5 seconds.
                yield return new WaitForSeconds(0.5f);
                if (!mParticle.IsAlive(true))
                {
                    ReturnToPool();
                }
            }
        }

        private void OnStart()
        {
            StartCoroutine(CheckIfAlive());
        }

        public static void CreateTapEffect(Vector3 touchPos)
        {
            touchPos.z = 5;
            touchPos = Camera.main.ScreenToWorldPoint(touchPos) + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
            TapEffect tp = ObjectPool.GetPool(sPrefab).GetObject() as TapEffect;
            tp.transform.position = touchPos;
            tp.OnStart();
        }
    }
}

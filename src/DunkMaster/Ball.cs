/*
 * Pooled ball that a shot spawns. CreateObject draws a ball from the pool, attaches a spare cloth
 * sphere collider from a fixed cache of ten at most once per 0.2 seconds unless forced, and
 * schedules a fade-out that returns the ball to the pool. The first pass through a trigger tagged
 * ScorePoint deals the attached damage through GameManager and shows a FlyingDamage number;
 * leaving that trigger afterwards damps the ball's velocity. InitCache must run before
 * CreateObject, GetPoolHolder or DestroyAllBall, since they all use the loaded prefab.
 */
using UnityEngine;
using DG.Tweening;
using AFramework;

namespace DunkMaster
{
    public class Ball : PooledObject
    {
        private static Ball sPrefab;
        private static SphereCollider sColliderPrefab;
        [HideInInspector]
        public GameObject ClothCollider;
        [HideInInspector]
        public Rigidbody2D MyBody2D;
        [HideInInspector]
        public SpriteRenderer MyRenderer;
        [HideInInspector]
        public bool CanScore;
        [HideInInspector]
        private const int ColliderCacheNum = 10;
        private static GameObject sClothHolder;
        /// <summary>
        /// Cloth colliders are shared by every ball. An inactive one is free; an active one belongs
        /// to the ball it is parented under until that ball's OnHide puts it back under the holder.
        /// </summary>
        public static SphereCollider[] sClothColliderCache;

        /// <summary>
        /// Set by the caller after CreateObject, which clears it; while it is null, scoring deals
        /// no damage.
        /// </summary>
        public Damage DamageHolder;

        public static void InitCache(int cacheNum)
        {
            sPrefab = Resources.Load<Ball>("Prefabs/Ball");
            ObjectPool.CachePool(sPrefab, cacheNum);
            sClothHolder = new GameObject("CLothColliderHolder");
            sColliderPrefab = Resources.Load<SphereCollider>("Prefabs/BallSphereCollider");
            sClothColliderCache = new SphereCollider[ColliderCacheNum];
            for (int i = 0; i < ColliderCacheNum; ++i)
            {
                sClothColliderCache[i] = Instantiate<SphereCollider>(sColliderPrefab, sClothHolder.transform);
                sClothColliderCache[i].gameObject.SetActive(false);
            }
        }

        public static ObjectPool GetPoolHolder()
        {
            return ObjectPool.GetPool(sPrefab);
        }

        public static void DestroyAllBall()
        {
            Transform trans = ObjectPool.GetPool(sPrefab).transform;
            for (int i = 0; i < trans.childCount; ++i)
            {
                if (trans.GetChild(i).gameObject.activeSelf)
                {
                    trans.GetChild(i).GetComponent<Ball>().OnHide();
                }
            }
        }

        private static float sLastTime = -1f;

        public static Ball CreateObject(Sprite _sprite, bool forceCollider = false, float hideTime = 4f)
        {
            GameObject cColl = null;
            // The 0.2-second throttle limits how many balls get a cloth collider. With
            // forceCollider the time check is skipped, but sLastTime still moves forward.
            if (forceCollider || sLastTime + 0.2f < Time.time)
            {
                sLastTime = Time.time;
                // The loop does not stop at the first free collider, so the last inactive one in
                // the array is taken; if all ten are active, the ball gets none.
                for (int i = 0; i < ColliderCacheNum; ++i)
                {
                    if (!sClothColliderCache[i].gameObject.activeSelf)
                    {
                        cColl = sClothColliderCache[i].gameObject;
                    }
                }
            }

            Ball b = ObjectPool.GetPool(sPrefab).GetObject() as Ball;
            if (cColl != null)
            {
                b.ClothCollider = cColl;
                cColl.transform.SetParent(b.transform, false);
                cColl.transform.localPosition = Vector3.zero;
                cColl.SetActive(true);
            }

            b.MyRenderer.sprite = _sprite;
            b.MyRenderer.color = Color.white;
            // After hideTime seconds (4 by default) the sprite fades over 0.3 seconds, and then
            // OnHide returns the ball to the pool.
            b.MyRenderer.DOFade(0f, 0.3f).SetDelay(hideTime).OnComplete(b.OnHide);
            b.CanScore = true;
            b.DamageHolder = null;
            return b;
        }

        private void Awake()
        {
            MyBody2D = GetComponent<Rigidbody2D>();
            MyRenderer = GetComponent<SpriteRenderer>();
        }

        private void OnHide()
        {
            if (ClothCollider != null)
            {
                ClothCollider.transform.parent = sClothHolder.transform;
                ClothCollider.SetActive(false);
                ClothCollider = null;
            }
            // Kills any fade still pending on the renderer, such as the default one from
            // CreateObject when scoring started a second fade, so no OnComplete runs after the
            // ball is back in the pool.
            DOTween.Kill(MyRenderer);
            ReturnToPool();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (!CanScore)
                return;
            if (collision.gameObject.tag == "ScorePoint")
            {
                // Cleared first so that the fade and the damage below happen once per ball, and so
                // that OnTriggerExit2D can tell the ball has scored.
                CanScore = false;
                MyRenderer.DOFade(0, 0.3f).SetDelay(0.5f).OnComplete(OnHide);
                if (DamageHolder != null)
                {
                    SingletonMono<GameManager>.instance.OnDealDamage(DamageHolder.DamageValue * DamageHolder.Mutil);
                    // The number appears 2 units below the ball and shows the base damage;
                    // FlyingDamage appends the multiplier.
                    FlyingDamage.CreateObject(DamageHolder.DamageValue.ToDisplayString(true), DamageHolder.Mutil, transform.position + new Vector3(0, -2f, 0), DamageHolder.IsCrit);
                }
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (!CanScore && collision.gameObject.tag == "ScorePoint")
            {
                // After scoring, leaving the trigger keeps 15% of the horizontal speed and adds 3
                // units per second downward, e.g. (4, -2) becomes (0.6, -5).
                Vector2 vel = MyBody2D.velocity;
                vel.x *= 0.15f;
                vel.y -= 3.0f;
                MyBody2D.velocity = vel;
            }
        }
    }

    public class Damage
    {
        public BigInteger DamageValue;
        public bool IsCrit;
        public int Mutil = 1;
    }
}

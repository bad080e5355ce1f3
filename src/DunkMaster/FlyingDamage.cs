/*
 * Shows a pooled damage number that rises 1.5 units over 0.55 seconds and then returns itself to
 * the pool; InitCache must load the prefab before CreateObject is called.
 */
using AFramework;
using DG.Tweening;
using UnityEngine;

namespace DunkMaster
{
    public class FlyingDamage : PooledObject
    {
        private static FlyingDamage sPrefab;

        private TextMesh mTextMest;

        public static void InitCache(int cacheNum)
        {
            sPrefab = Resources.Load<FlyingDamage>("Prefabs/FlyingDamage");
            ObjectPool.CachePool(sPrefab, cacheNum);
        }

        public static FlyingDamage CreateObject(string _damage, int mutil, Vector2 pos, bool _Crit = false)
        {
            FlyingDamage fd = ObjectPool.GetPool(sPrefab).GetObject() as FlyingDamage;
            // A multiplier above 1 is appended, e.g. "120" with mutil 3 shows "120x3"; with 1 or
            // less the text is the damage alone.
            fd.mTextMest.text = (mutil > 1) ? (_damage + "x" + mutil) : (_damage);
            fd.transform.position = pos;
            // Critical hits are drawn 1.5 times larger and in red; all others are orange at normal
            // size.
            fd.transform.localScale = _Crit ? new Vector3(1.5f, 1.5f, 1) : Vector3.one;
            if (_Crit)
            {
                fd.mTextMest.color = Color.red;
            }
            else
            {
                fd.mTextMest.color = new Color(255f / 255, 132f / 255, 0 / 255);
            }
            fd.transform.DOMoveY(pos.y + 1.5f, 0.55f).OnComplete(fd.ReturnToPool);
            return fd;
        }

        private void Awake()
        {
            mTextMest = GetComponent<TextMesh>();
        }
    }

}

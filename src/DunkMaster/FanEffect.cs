/*
 * Spawns pooled flash particles half a unit above the object at a fixed interval while the rage
 * level reported by GameManager is at or above MinValue. The rage event switches the component's
 * own enabled flag, so Update runs only while the effect is active; the component starts disabled
 * until the first event turns it on.
 */
using UnityEngine;
using DG.Tweening;

namespace DunkMaster
{
    public class FanEffect : MonoBehaviour
    {
        public eFanEffect EffectType;
        public RageType MinValue;
        public float DelayTime = 0.8f;

        private float mNextEffect = 1;

        private void Awake()
        {
            AFramework.SingletonMono<GameManager>.instance.EventOnRageChanged += OnRageChanged;
            enabled = false;
        }

        private void OnDestroy()
        {
            AFramework.SingletonMono<GameManager>.instance.EventOnRageChanged -= OnRageChanged;
        }

        private void Update()
        {
            mNextEffect -= Time.deltaTime;
            if (mNextEffect < 0)
            {
                switch (EffectType)
                {
                    case eFanEffect.Flash:
                        PooledParticleObject p = AFramework.ObjectPool.GetPool(Resources.Load<PooledParticleObject>("Prefabs/Effect/FanFlashEffect")).GetObject() as PooledParticleObject;
                        p.StartEffect();
                        p.transform.position = transform.position + new Vector3(0, 0.5f, 0);
                        mNextEffect = DelayTime;
                        break;
                }
            }
        }

        private void OnRageChanged(RageType _type)
        {
            bool wasEnabled = enabled;
            enabled = _type >= MinValue;
            if (!wasEnabled && enabled)
                mNextEffect = UnityEngine.Random.Range(0.01f, 0.5f);
        }

        public enum eFanEffect
        {
            Flash,
        }
    }
}

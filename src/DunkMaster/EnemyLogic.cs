/*
 * Drives one basket target: its BigInteger health, an optional boss countdown, a decaying fill bar
 * that switches a fire effect, and the death sequence. Init is called for each spawn and
 * ApplyDamage for each hit. Once health falls to a floor, the target becomes untargetable and
 * waits until DoneFatality sets health to zero before it plays BasketDie. Animation events added
 * in Awake call OnAnimationComplete, which reports the death to LevelManager, and after BasketMove
 * it makes the Handler body dynamic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AFramework;
using UnityEngine;

namespace DunkMaster
{
    public class EnemyLogic : MonoBehaviour
    {
        public bool CanTarget
        {
            get { return mCanTarget; }
        }

        public BigInteger CurrentHp
        {
            get { return mCurrentHp; }
        }

        public BigInteger MaxHp
        {
            get { return mMaxHp; }
        }

        public BigInteger Reward
        {
            get { return mReward; }
        }

        public bool IsBoss
        {
            get { return mIsBoss; }
        }

        public bool IsDoneFatality
        {
            get { return mIsDoneFatality; }
        }

        private const float BossMaxTime = 30;
        private BigInteger mMaxHp;
        private BigInteger mCurrentHp;
        private BigInteger mReward;
        private bool mIsBoss;
        private bool mCanTarget = true;
        private float mRemainBossTime;
        private Animator mAnimator;

        /// <summary>
        /// Shared by all instances, so each clip (a shared asset) gets its start and end events
        /// only once instead of once per spawned basket.
        /// </summary>
        private static List<AnimationClip> sAnimCache = new List<AnimationClip>();
        public void DoneFatality()
        {
            // Zeroes health and releases the wait in CRWaitForFatalityDamage, which then plays
            // BasketDie.
            mCurrentHp = 0;
            mIsDoneFatality = true;
            SingletonUI<ActionMenu>.instance.HPInfo.UpdateValue(mCurrentHp, mMaxHp);
        }
        
        void Awake()
        {
            mAnimator = GetComponent<Animator>();
            AnimationClip[] clips = mAnimator.runtimeAnimatorController.animationClips;
            foreach (AnimationClip clip in clips)
            {
                if (sAnimCache.Contains(clip))
                {
                    continue;
                }
                sAnimCache.Add(clip);
                // Events at time 0 and at the clip's length call OnAnimationStart and
                // OnAnimationComplete with the clip name, which is how OnAnimationComplete tells
                // clips apart.
                AnimationEvent _inEvent = new AnimationEvent
                {
                    time = 0,
                    functionName = "OnAnimationStart",
                    stringParameter = clip.name
                };
                AnimationEvent _outEvent = new AnimationEvent
                {
                    time = clip.length,
                    functionName = "OnAnimationComplete",
                    stringParameter = clip.name
                };
                clip.AddEvent(_inEvent);
                clip.AddEvent(_outEvent);
            }

            // The fire effect is found by a name prefix and stays hidden until the fill bar
            // reaches step 3.
            FireFX = transform.FindDeepChildWithStartName("CampFire").gameObject;
            FireFX.SetActive(false);
        }

        public void Init(int _direction, BigInteger _maxHp, BigInteger _reward, bool _boss)
        {
            mIsBoss = _boss;
            mReward = _reward;
            mMaxHp = new BigInteger(_maxHp);
            mCurrentHp = new BigInteger(_maxHp);
            mAnimator.Play(Animator.StringToHash("BasketMove"));
            SingletonUI<ActionMenu>.instance.HPInfo.UpdateValue(mCurrentHp, mMaxHp);
            Vector3 _v3 = transform.localScale;
            // _direction acts as a sign: -1 mirrors the basket on x, and 1 keeps its original
            // facing.
            _v3.x = Mathf.Abs(_v3.x) * _direction;
            transform.localScale = _v3;
            mCanTarget = true;
            if (mIsBoss)
            {
                // Bosses get 30 s, or 60 s with the permanent x2 boss time booster.
                mRemainBossTime = BossMaxTime * (Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.x2BossTime) ? 2 : 1);
            }
        }
        private void Update()
        {
            if (SingletonMono<GameManager>.instance.IsPauseAction || SingletonMono<MainCharacter>.instance.OnDunkSkill) {
                return;
            }

            if (mIsBoss)
            {
                mRemainBossTime -= Time.deltaTime;
                SingletonUI<ActionMenu>.instance.BossTimerInfo.UpdateValue(mRemainBossTime, BossMaxTime * (Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.x2BossTime) ? 2 : 1));
                // When time runs out with health left, the boss can no longer be targeted and
                // LevelManager is told the boss was exited.
                if (mRemainBossTime <= 0 && mCurrentHp > 0)
                {
                    mCanTarget = false;
                    SingletonMono<LevelManager>.instance.OnExitBoss();
                }
            }

            if (!SingletonMono<MainCharacter>.instance.OnDunkSkill)
            {
                // The bar never drops below 0.07, which is the level that takes step 1 back to 0.
                fillAmount = Mathf.Clamp(fillAmount, 0.07f, 1);
                // While rising, the step jumps straight to the highest threshold met (0.25, 0.5,
                // 0.75 or 1). While falling, it drops one step per frame below 0.75, 0.5 or 0.25,
                // or at 0.07. Step 1 is entered at 0.25 but left only at 0.07, so the step does
                // not flicker near the threshold.
                if (prevFillAmount < fillAmount)
                {
                    if (fillAmount >= 1 && rangeStep < 4)
                    {
                        prevRangeStep = rangeStep;
                        rangeStep = 4;
                    }
                    else if (fillAmount >= 0.75f && rangeStep < 3)
                    {
                        prevRangeStep = rangeStep;
                        rangeStep = 3;
                    }
                    else if (fillAmount >= 0.50f && rangeStep < 2)
                    {
                        prevRangeStep = rangeStep;
                        rangeStep = 2;
                    }
                    else if (fillAmount >= 0.25f && rangeStep < 1)
                    {
                        prevRangeStep = rangeStep;
                        rangeStep = 1;
                    }
                }
                else if (fillAmount <= 0.07f && rangeStep == 1)
                {
                    prevRangeStep = rangeStep;
                    rangeStep = 0;
                }
                else if (fillAmount < 0.25f && rangeStep == 2)
                {
                    prevRangeStep = rangeStep;
                    rangeStep = 1;
                }
                else if (fillAmount < 0.50f && rangeStep == 3)
                {
                    prevRangeStep = rangeStep;
                    rangeStep = 2;
                }
                else if (fillAmount < 0.75f && rangeStep == 4)
                {
                    prevRangeStep = rangeStep;
                    rangeStep = 3;
                }

                // Only a change of step touches the fire effect, which is on at steps 3 and 4.
                if (prevRangeStep != rangeStep)
                {
                    prevRangeStep = rangeStep;
                    FireFX.SetActive(rangeStep >= 3);
                }
                
                prevFillAmount = fillAmount;
                // Decay uses unscaled time at 0.3 per second, so the 0.15 added by one hit lasts
                // half a second.
                fillAmount = fillAmount - progressBarDecreaseSpeed * Time.unscaledDeltaTime;
            }
        }

        private int rangeStep = 0;
        private int prevRangeStep = 0;
        private float fillAmount = 0f;
        private float prevFillAmount = 0f;
        private float progressBarDecreaseSpeed = 0.3f;
        private float progressBarTapFillValue = 0.15f;

        private bool mIsDoneFatality;
        
        private GameObject FireFX;
        
        public void ApplyDamage(BigInteger _damage)
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.GOAL);
            // The achievement gets the raw damage before the x2 booster, and only when that damage
            // fits in a long.
            if(_damage < long.MaxValue) {
                Singleton<AchievementManager>.instance.AchievementSet(AchievementIndex.ShootPower, _damage.ToLong());
            }
            fillAmount += progressBarTapFillValue;
            mCurrentHp -= _damage * (Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.x2Damage) ? 2 : 1);
            // Health never drops below max(5% of max HP, 4); with 1000 max HP the floor is 50.
            // Reaching the floor makes the basket untargetable and starts the wait for
            // DoneFatality.
            if (mCurrentHp <= BigInteger.Max(0.05f*mMaxHp, 4))
            {
                mCurrentHp = BigInteger.Max(0.05f*mMaxHp, 4);
                mCanTarget = false;
                StartCoroutine(CRWaitForFatalityDamage());
            }
            SingletonUI<ActionMenu>.instance.HPInfo.UpdateValue(mCurrentHp, mMaxHp);
        }

        IEnumerator CRWaitForFatalityDamage()
        {
            // Waits as many frames as it takes for DoneFatality; the completion event of BasketDie
            // then reports the death.
            yield return new WaitUntil(() => mIsDoneFatality);
            mAnimator.Play(Animator.StringToHash("BasketDie"));
        }

        /// CRITICAL: Animation callback, should not change name
        protected void OnAnimationStart(string animationName)
        {
        }
        /// CRITICAL: Animation callback, should not change name
        /// Should not change animation name
        protected void OnAnimationComplete(string animationName)
        {
            if (animationName == "BasketDie")
            {
                SingletonMono<LevelManager>.instance.OnEnemyDead(this);
            } else if (animationName == "BasketMove")
            {
                // When the entry move finishes, the Handler body switches to dynamic so physics
                // starts moving it.
                transform.FindDeepChild("Handler").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            }
        }
    }
}

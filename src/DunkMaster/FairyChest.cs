/*
 * Runs a tappable chest that shows up periodically. After a 60-second hidden cooldown it appears
 * with an animation and stays for 60 seconds, then plays its disappear animation; once that
 * animation ends, the hidden cooldown starts again. The timers run only while FairyStatus is set,
 * the game is not paused in action, and the current level is above 2. Tapping opens a popup, hides
 * the chest at once and counts an achievement. End-of-animation detection relies on events that
 * Awake adds to the animator's clips.
 */
using AFramework;
using DunkMaster;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DunkMaster
{
    public class FairyChest : SingletonMono<FairyChest>, IPointerClickHandler
    {
        /// <summary>
        /// Static, so each clip gets its events added only once even when several instances share
        /// the controller; adding them twice would fire each callback twice.
        /// </summary>
        private static List<AnimationClip> sAnimCache = new List<AnimationClip>();

        private Animator mAnimator;
        private Collider2D mCollider;
        private float mCurrentCooldown;

        public const float FairyCooldown = 60;

        public const float FairyLiveTime = 60;

        public bool FairyStatus { get; set; }

        private float mColorTarget = 1;
        private float mCurrentColor = 1;

        private void Awake()
        {
            mAnimator = GetComponent<Animator>();
            mCollider = GetComponent<Collider2D>();

            foreach (AnimationClip clip in mAnimator.runtimeAnimatorController.animationClips)
            {
                if (sAnimCache.Contains(clip))
                {
                    continue;
                }
                sAnimCache.Add(clip);
                AnimationEvent event0 = new AnimationEvent
                {
                    time = 0f,
                    functionName = "OnAnimationStart",
                    stringParameter = clip.name,
                };

                // Placed at the clip's end time so that OnAnimationComplete receives the clip name
                // when the clip finishes.
                AnimationEvent event1 = new AnimationEvent
                {
                    time = clip.length,
                    functionName = "OnAnimationComplete",
                    stringParameter = clip.name,
                };
                clip.AddEvent(event0);
                clip.AddEvent(event1);
            }

            // Starts hidden with a full cooldown.
            ForceHide();
        }

        public void SetColorTarget(float c)
        {
            mColorTarget = c;
        }

        private void Update()
        {
            //color
            if (GetComponentInChildren<SpriteRenderer>() != null && !Mathf.Approximately(mCurrentColor, mColorTarget))
            {
                // Eases toward the target, closing 4*deltaTime of the gap per frame, about 6.7% at
                // 60 fps. This runs before the level check, so the tint works on every level.
                mCurrentColor = Mathf.Lerp(mCurrentColor, mColorTarget, Time.deltaTime * 4);
                Color c = Color.white;
                // Scaling white by the value darkens the RGB channels, while alpha is kept fully
                // opaque.
                c *= mCurrentColor;
                c.a = 1;
                GetComponentInChildren<SpriteRenderer>().color = c;
            }

            if (AFramework.SingletonMono<LevelManager>.instance.GetCurrentLv() <= 2)
            {
                return;
            }

            if (!FairyStatus || SingletonMono<GameManager>.instance.IsPauseAction)
                return;
            if (mCurrentCooldown > 0)
            {
                mCurrentCooldown -= Time.deltaTime;
                // When the countdown ends, the chest toggles: hidden becomes shown, and shown
                // starts disappearing. While it disappears, the collider is already off and the
                // cooldown stays at or below zero, so nothing changes until OnAnimationComplete
                // resets the cooldown.
                if (mCurrentCooldown <= 0)
                {
                    UpdateFairy(!mCollider.enabled);
                }
            }
        }

        private void ForceHide()
        {
            mCollider.enabled = false;
            for (int i = 0; i < transform.childCount; ++i)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            mCurrentCooldown = FairyCooldown;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            SingletonMono<PopupManager>.instance.Push("PopupOpenSmallChest");
            // ForceHide skips the disappear animation and sets the full cooldown directly.
            ForceHide();
            Singleton<AchievementManager>.instance.AchievementAdd(AchievementIndex.OpenChest, 1);
        }

        private void UpdateFairy(bool _enable)
        {
            if (_enable == mCollider.enabled)
            {
                return;
            }
            mCollider.enabled = _enable;
            if (_enable)
            {
                for (int i = 0; i < transform.childCount; ++i)
                {
                    transform.GetChild(i).gameObject.SetActive(_enable);
                }
                mAnimator.Play(Animator.StringToHash("FairyChestAppear"));
                mCurrentCooldown = FairyLiveTime;

                //reset position
                Vector3 p = transform.position;
                // Recentres horizontally on each appearance, keeping y and z.
                p.x = 0;
                transform.position = p;
            }
            else
            {
                mAnimator.Play(Animator.StringToHash("FairyChestDisappear"));
            }
        }

        private void OnAnimationStart(string animeName)
        {
        }

        private void OnAnimationComplete(string animeName)
        {
            if (animeName == "FairyChestDisappear")
            {
                for (int i = 0; i < transform.childCount; ++i)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
                mCurrentCooldown = FairyCooldown;
            }
        }
    }
}

/*
 * In-game HUD singleton holding the HP bar, boss timer and level progress widgets. Start wires the
 * boss enter and exit buttons, which do nothing while MainCharacter reports OnDunkSkill, and parks
 * the two banner images off-screen. ShowKillFX and ShowNewLevelFX slide those banners across the
 * screen with DOTween sequences.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AFramework;
using DunkMaster;
using UnityEngine.EventSystems;
using System.Collections;
using DG.Tweening;
using UnityEngine.Purchasing;

namespace DunkMaster
{
    public class ActionMenu : SingletonUI<ActionMenu>
    {
        public HPBar HPInfo;
        public BossTimer BossTimerInfo;
        public Text LevelProgressText;
        public Image LevelProgressImage;
        public Button EnterBoss, ExitBoss;
        public Image TextImage, LevelImage;
        private bool mOnKillFX;

        void Start()
        {
            EnterBoss.onClick.AddListener(delegate
            {
                if(!SingletonMono<MainCharacter>.instance.OnDunkSkill)
                {
                    SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                    SingletonMono<LevelManager>.instance.OnEnterBoss();
                }
            });

            ExitBoss.onClick.AddListener(delegate
            {
                if (!SingletonMono<MainCharacter>.instance.OnDunkSkill)
                {
                    SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                    SingletonMono<LevelManager>.instance.OnExitBoss();
                }
            });

            // The kill banner waits at x = -1000 and the level banner at x = 1000, out of view
            // before their first animation.
            var pos1 = TextImage.transform.localPosition;
            pos1.x = -1000f;
            TextImage.transform.localPosition = pos1;
            var pos2 = LevelImage.transform.localPosition;
            pos2.x = 1000;
            LevelImage.transform.localPosition = pos2;
        }

        public void ShowKillFX()
        {
            // mOnKillFX blocks a new banner until the running one finishes, so rapid kills don't
            // restart it mid-slide.
            if (mOnKillFX) return;

            // Random.Range with ints excludes the maximum, so one of the sprites TextImage/1 to
            // TextImage/10 is picked.
            TextImage.sprite = Resources.Load<Sprite>(string.Format("TextImage/{0}", Random.Range(1, 11)));
            TextImage.preserveAspect = true;
            TextImage.SetNativeSize();

            var pos1 = TextImage.transform.localPosition;
            pos1.x = -1000f;
            TextImage.transform.localPosition = pos1;
            mOnKillFX = true;

            Sequence killFXAnimation = DOTween.Sequence();

            // Slides in over 0.5 s, holds 0.5 s (moving to the x it already has acts as a pause),
            // then slides out to x = 1000, for 1.5 s in total.
            killFXAnimation.Append(TextImage.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack))
                                .Append(TextImage.transform.DOLocalMoveX(0, 0.5f))
                                .Append(TextImage.transform.DOLocalMoveX(1000, 0.5f).SetEase(Ease.InBack))
                                .OnComplete(delegate
                                {
                                    mOnKillFX = false;
                                });
        }

        public void ShowNewLevelFX()
        {
            if (SingletonMono<LevelManager>.instance.GetCurrentLv() < 2) return;
            // A coroutine can't start on an inactive GameObject, so the banner is skipped while
            // the HUD is hidden; it is also skipped below level 2.
            if (gameObject.activeSelf)
            {
                StartCoroutine(CRShowNewLevelFX());
            }
        }

        IEnumerator CRShowNewLevelFX()
        {
            // Waits until PopupManager reports no popup, then enters from the right and leaves to
            // the left, the mirror of the kill banner.
            yield return new WaitUntil(() => !SingletonMono<PopupManager>.instance.IsShow());
            var pos = LevelImage.transform.localPosition;
            pos.x = 1000;
            LevelImage.transform.localPosition = pos;

            Sequence levelImageAnimation = DOTween.Sequence();
            levelImageAnimation.Append(LevelImage.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack))
                                .Append(LevelImage.transform.DOLocalMoveX(0, 0.5f))
                                .Append(LevelImage.transform.DOLocalMoveX(-1000, 0.5f).SetEase(Ease.InBack));
        }
    }
}

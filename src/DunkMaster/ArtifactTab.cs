/*
 * Artifact and prestige panel. InitUI must run first. It sizes the tab and trophy area to the
 * screen, wires the prestige and close buttons, and builds one row per ArtifactRecord. It also
 * shows one trophy per prestige earned and subscribes to medal, diamond and preview-done events.
 * UpdateUI refreshes the prestige button, the rows and the stage bar. mOnPreviewDunkSkill is set
 * by both the dunk preview and the prestige trophy animation, and PreviewDunkSkill refuses to
 * start while it is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using AFramework;
using DG.Tweening;

namespace DunkMaster
{
    public class ArtifactTab : AFramework.UI.UIBehaviour
    {
        public RectTransform Tropies, Tab;
        public TropiesFX[] TropiesObj;
        public Button PrestigeButton;
        public Text MedalAmount, ArtifactDiamondAmount;
        public Button CloseButton;
        public Transform Content;
        public ArtifactTabContent ArtifactTabContent;
        public Image ProcessBarImage;
        public Text Lv10MedalText, Lv15MedalText, Lv20MedalText, Lv25MedalText, Lv30MedalText;
        public Vector3[] TropiesPos;

        private List<ArtifactTabContent> mContentList;
        private Transform TropiesParent;
        private bool mOnPreviewDunkSkill;

        public void InitUI()
        {
            // Tab height is 900 scaled by 9:16 over the real aspect: a 0.5625 screen gives 900 and
            // a 0.75 screen gives 675. The trophies scale to (canvas height - tab height - 80) /
            // 880; for example, a 1920-high canvas with a 900 tab gives 940 / 880 ≈ 1.07.
            float aspect = (float)Screen.width / Screen.height;
            var newSize = Tab.sizeDelta;
            newSize.y = (0.5625f / aspect) * 900;
            Tab.sizeDelta = newSize;
            float worldRatio = (SingletonMono<CanvasManager>.instance.GetSize().y - Tab.sizeDelta.y - 80) / 880;
            Tropies.localScale = new Vector3(worldRatio, worldRatio, worldRatio);

            PrestigeButton.onClick.AddListener(delegate
            {
                SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                // The same stage check greys the button in UpdateUI; here it chooses between the
                // confirm popup and a warning.
                if (SingletonMono<LevelManager>.instance.GetCurrentLv() >= ArtifactManager.sMinPrestigeLv)
                {
                    SingletonMono<PopupManager>.instance.Push("PopupPrestigeConfirm", null);
                }
                else
                {
                    SingletonMono<PopupManager>.instance.Push("PopupOK",
                        new object[] { "Warning", string.Format("You must reach stage {0} to prestige", ArtifactManager.sMinPrestigeLv) });
                }
            });

            mContentList = new List<ArtifactTabContent>();
            CloseButton.onClick.AddListener(delegate
            {
                SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                SingletonUI<MainMenu>.instance.SelectTab(MainMenu.TabIndex.None);
            });

            List<ArtifactRecord> lstRecord = Singleton<ArtifactManager>.instance.ArtifactConfig.Record;
            for (int i = 0; i < lstRecord.Count; i++)
            {
                var item = Instantiate(ArtifactTabContent, Content);
                item.InitUI(lstRecord[i]);
                mContentList.Add(item);
                if(i == 0)
                {
                    item.UpgradeButton.gameObject.AddComponent<TutorialButton>();
                }
            }
            TropiesPos = new Vector3[TropiesObj.Length];
            for(int i = 0; i < TropiesObj.Length; i ++)
            {
                // Trophy i shows when i is below the prestige counter, so a counter of 3 shows
                // trophies 0 to 2. Their world positions are stored for OnPrestige to fly back to.
                TropiesObj[i].gameObject.SetActive(i < Singleton<GameData>.instance.GetPrestigeCounter());
                TropiesPos[i] = TropiesObj[i].transform.position;
            }
            TropiesParent = TropiesObj[0].transform.parent;
            ArtifactTabContent.gameObject.SetActive(false);

            Singleton<GameData>.instance.EventOnArtifactCurrencyChange += OnMedalChange;
            Singleton<GameData>.instance.EventOnDiamondChange += OnDiamondChange;
            SingletonMono<DunkPreview>.instance.OnDonePreviewCallback += DonePreviewDunkSkill;
            // Called directly so the texts show current values before any change event fires.
            OnDiamondChange();
            OnMedalChange();

            UpdateUI();
        }

        private void OnEnable()
        {
            Tropies.gameObject.SetActive(true);
            SingletonUI<MainMenu>.instance.ArtifactButton.NewIcon.gameObject.SetActive(false);
            UpdateUI();
            SingletonMono<DunkPreview>.instance.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            Singleton<ArtifactManager>.instance.CheckNotify();
            SingletonMono<DunkPreview>.instance.gameObject.SetActive(false);
        }

        public void UpdateUI()
        {
            PrestigeButton.interactable = SingletonMono<LevelManager>.instance.GetCurrentLv() >= ArtifactManager.sMinPrestigeLv;
            PrestigeButton.image.material = PrestigeButton.interactable ? null : SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;

            for (int i = 0; i < mContentList.Count; i++)
            {
                mContentList[i].UpdateUI();
            }
            // The bar covers stages 0 to 30. Stages up to 10 fill the first 20% (stage 10 = 0.2),
            // and the next 20 stages fill the other 80% (stage 20 = 0.6, stage 30 = 1.0).
            if(SingletonMono<LevelManager>.instance.GetCurrentLv() <= 10)
            {
                ProcessBarImage.fillAmount = SingletonMono<LevelManager>.instance.GetCurrentLv() / 50f;
            }
            else
            {
                ProcessBarImage.fillAmount = 0.2f + 0.8f * (SingletonMono<LevelManager>.instance.GetCurrentLv() - 10) / 20f;
            }
        }

        private void OnMedalChange()
        {
            MedalAmount.text = Singleton<GameData>.instance.GetCurrentMedal().ToDisplayString(true);
        }

        private void OnDiamondChange()
        {
            ArtifactDiamondAmount.text = Singleton<GameData>.instance.GetCurrentDiamond().ToDisplayString(true);
        }

        public void OnPrestige()
        {
            // The newest trophy is index counter - 1, matching the InitUI rule; counters past the
            // trophy array skip the animation.
            if (Singleton<GameData>.instance.GetPrestigeCounter() - 1 >= TropiesObj.Length) return;
            // Set before the animation so PreviewDunkSkill is refused until the trophy has landed.
            mOnPreviewDunkSkill = true;
            var tropiesIndex = Singleton<GameData>.instance.GetPrestigeCounter() - 1;
            TropiesObj[tropiesIndex].gameObject.SetActive(true);
            // The trophy is lifted to its group's parent, centered and shown at scale 2. After 2 s
            // it shrinks back and flies to its stored position over 0.5 s, then rejoins the group.
            TropiesObj[tropiesIndex].transform.SetParent(TropiesParent.parent, true);
            TropiesObj[tropiesIndex].transform.localPosition = new Vector3(0, 0, 0);

            var originScale = TropiesObj[tropiesIndex].transform.localScale;
            TropiesObj[tropiesIndex].transform.localScale = new Vector3(2, 2, 2);
            TropiesObj[tropiesIndex].StartFX();
            TropiesObj[tropiesIndex].transform.DOScale(originScale.x, 0.5f).SetDelay(2);
            TropiesObj[tropiesIndex].transform.DOMove(TropiesPos[tropiesIndex], 0.5f).SetDelay(2).OnComplete(delegate
            {
                TropiesObj[tropiesIndex].EndFX();
                TropiesObj[tropiesIndex].transform.SetParent(TropiesParent, true);
                mOnPreviewDunkSkill = false;
            });
            UpdateUI();
        }

        public void PreviewDunkSkill(int index)
        {
            // Ignored while a preview or trophy animation runs; the trophies stay hidden until
            // DunkPreview's done callback calls DonePreviewDunkSkill.
            if (mOnPreviewDunkSkill) return;
            Tropies.gameObject.SetActive(false);
            mOnPreviewDunkSkill = true;
            SingletonMono<DunkPreview>.instance.PlayDunkAni(index);
        }

        void DonePreviewDunkSkill()
        {
            Tropies.gameObject.SetActive(true);
            mOnPreviewDunkSkill = false;
        }
    }
}

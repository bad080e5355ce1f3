/*
 * Builds the ball upgrade list. InitUI sizes the panel to the screen, clones one BallTabContent
 * row per ball config record and keeps the rows in mContentList, and UpdateUI refreshes every row.
 * UpdateUI is hooked to gold changes and ball updates.
 */
using AFramework;
using AFramework.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace DunkMaster
{
    public class BallTab : UIBehaviour
    {
        public Transform Content;
        public BallTabContent BallTabContent;

        public Button CloseButton;

        private List<BallTabContent> mContentList;

        public void InitUI()
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector2 v = GetComponent<RectTransform>().sizeDelta;
            // 0.5625 is 9:16. A 1080x1920 screen gives 900, while a taller 1080x2340 screen gives
            // about 1097, so the panel height grows as the screen gets narrower.
            v.y = 0.5625f / aspect * 900;
            GetComponent<RectTransform>().sizeDelta = v;
            Singleton<GameData>.instance.EventOnGoldChange += UpdateUI;
            SingletonMono<BallSkinManager>.instance.EventOnBallUpdated += UpdateUI;
            CloseButton.onClick.AddListener(() =>
            {
                SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                SingletonUI<MainMenu>.instance.SelectTab(MainMenu.TabIndex.None);
            });

            mContentList = new List<BallTabContent>();
            var dataList = SingletonMono<BallSkinManager>.instance.GetMcBallConfig().Record;
            for (int i = 0; i < dataList.Count; i++)
            {
                var content = Instantiate(BallTabContent, Content);
                content.transform.SetAsLastSibling();
                content.InitUI(dataList[i]);
                mContentList.Add(content);
                if(i == 0)
                {
                    content.UpgradeButton.gameObject.AddComponent<TutorialButton>();
                }
            }
            // The template is hidden only after cloning, because clones copy its active state;
            // hiding it keeps it from showing as an extra row.
            BallTabContent.gameObject.SetActive(false);
            UpdateUI();
        }

        public void UpdateUI()
        {
            for(int i = 0; i < mContentList.Count; i++)
            {
                mContentList[i].UpdateUI();
            }
        }

        private void OnEnable()
        {
            // Runs every time the tab is shown, clearing the new marker on the menu's ball button.
            SingletonUI<MainMenu>.instance.BallButton.NewIcon.gameObject.SetActive(false);
        }
    }
}

/*
 * Builds the booster tab. InitUI sizes the panel to the screen, adds four BoosterTabContent stat
 * rows and three ShopTabContent rows, and calls MainCharacter.CheckNotify. CheckNotify runs again
 * whenever the tab is hidden.
 */
using AFramework;
using AFramework.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace DunkMaster
{
    public class BoosterTab : UIBehaviour
    {
        public Button CloseButton;
        public BoosterTabContent BoosterTabContent;
        public ShopTabContent ShopTabContent;
        public Transform Content;

        private List<BoosterTabContent> mContentList;
        private List<ShopTabContent> mForeverBoosterContentList;

        public void InitUI()
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector2 v = GetComponent<RectTransform>().sizeDelta;
            v.y = 0.5625f / aspect * 900;
            GetComponent<RectTransform>().sizeDelta = v;

            CloseButton.onClick.AddListener(() =>
            {
                SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                SingletonUI<MainMenu>.instance.SelectTab(MainMenu.TabIndex.None);
            });
            mContentList = new List<BoosterTabContent>();
            // Creates one row for each enum value from 4 to 7, and each row is a separate instance
            // with its own listeners.
            for(int i = 4; i < 8; i++)
            {
                var content = Instantiate(BoosterTabContent, Content);
                content.InitUI((ActionBoosterType)i);
                mContentList.Add(content);
            }
            BoosterTabContent.gameObject.SetActive(false);

            ShopConfig shopConfig = SingletonMono<GameManager>.instance.ShopTabConfig;
            mForeverBoosterContentList = new List<ShopTabContent>();
            for(int i = 0; i < 3; i++)
            {
                var content = Instantiate(ShopTabContent, Content);
                // Takes the last three shop entries in reverse order. With 10 entries that means
                // indices 9, 8 and 7, so the config needs at least three entries.
                content.Init(shopConfig.Data[shopConfig.Data.Count - 1 - i]);

                mForeverBoosterContentList.Add(content);
            }
            SingletonMono<MainCharacter>.instance.CheckNotify();
            // Both templates are hidden only after cloning, because clones copy the template's
            // active state.
            ShopTabContent.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // Clears the new marker on the booster tab button each time the tab is shown.
            SingletonUI<MainMenu>.instance.BoosterTabButton.NewIcon.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            SingletonMono<MainCharacter>.instance.CheckNotify();
        }
    }
}

/*
 * Achievement panel. InitUI clones the row template once per AchievementRecord into Content, wires
 * the close button to deselect the tab, then redraws. UpdateUI redraws every row and relies on
 * InitUI having created the list first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using AFramework;

namespace DunkMaster
{
    public class AchievementTab : AFramework.UI.UIBehaviour
    {
        public Transform Content;
        public AchievementContent AchievementTabContent;
        public Button CloseButton;

        private List<AchievementContent> mContentList;

        public void InitUI()
        {
            mContentList = new List<AchievementContent>();
            CloseButton.onClick.AddListener(delegate
            {
                SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                SingletonUI<MainMenu>.instance.SelectTab(MainMenu.TabIndex.None);
            });

            List<AchievementRecord> lstRecord = Singleton<AchievementManager>.instance.AchievementConfig.Record;
            for (int i = 0; i < lstRecord.Count; i++)
            {
                var item = Instantiate(AchievementTabContent, Content);
                item.InitUI(lstRecord[i]);
                mContentList.Add(item);
            }
            // Hiding the template after cloning leaves the clones active, because each copy takes
            // the template's state at the moment it was made.
            AchievementTabContent.gameObject.SetActive(false);
            UpdateUI();
        }

        public void UpdateUI()
        {
            for (int i = 0; i < mContentList.Count; i++)
            {
                mContentList[i].UpdateUI();
            }
        }
    }
}

/*
 * Builds the achievement popup by cloning one row from the template for each achievement record.
 * The clones are kept in a list so UpdateUI can refresh them all, and the template itself is then
 * hidden. Opening the popup clears the main menu's achievement badge, and disabling it asks the
 * achievement manager to check notifications again.
 */
using UnityEngine.UI;
using UnityEngine;
using AFramework;
using DunkMaster;
using System.Collections.Generic;

public class PopupAchievement : PopupBase
{
	public Button CloseButton;
	public Transform Content;
	public AchievementContent AchievementContent;
    /// <summary>
    /// Filled in Init. UpdateUI walks this list, so UpdateUI needs Init to have run first.
    /// </summary>
    private List<AchievementContent> mContentList;

    public override void Init(params object[] initParams)
    {
        base.Init(initParams);

        mContentList = new List<AchievementContent>();
        CloseButton.onClick.AddListener(() => {
                SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                Pop();
            });

        List<AchievementRecord> achievementRecord = Singleton<AchievementManager>.instance.AchievementConfig.Record;
        for (int i = 0; i < achievementRecord.Count ; i++)
        {
            AchievementContent content = Instantiate<AchievementContent>(AchievementContent, Content);
            content.InitUI(achievementRecord[i]);
            mContentList.Add(content);
        }

        // The template is hidden only after cloning, so the clones copy its active state and stay
        // visible.
        AchievementContent.gameObject.SetActive(false);

        SingletonUI<MainMenu>.instance.AchievementNoti.gameObject.SetActive(false);

        UpdateUI();
    }

    private void OnDisable()
    {
        Singleton<AchievementManager>.instance.CheckNotification();
    }

    public void UpdateUI()
    {
        for (int i = 0; i < mContentList.Count; i++)
        {
            mContentList[i].UpdateUI();
        }
    }
}

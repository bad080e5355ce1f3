/*
 * Clones the template row once per record of DailyRewardManager's config under Content, hides the
 * template, and enables Claim only when DailyRewardManager allows a claim; Claim hands payment to
 * DailyRewardManager before closing, while Close only closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DunkMaster;
using AFramework;

/// <summary>
/// One DailyRewardContent row per day of the config, made from a hidden template row; Claim pays
/// today's reward and closes.
/// </summary>
public class PopupDailyReward : PopupBase
{
    public Transform Content;
    public DailyRewardContent DailyRewardContent;
    public Button ClaimButton;
    public Button CloseButton;

    private void Awake()
    {
        ClaimButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            SingletonMono<DailyRewardManager>.instance.ClaimReward();
            Pop();
        });

        CloseButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
        });
    }

    public override void Init(object[] initParams)
    {
        base.Init(initParams);

        List<DailyRewardConfigData> records = SingletonMono<DailyRewardManager>.instance.Config.Record;
        for (int i = 0; i < records.Count; i++)
        {
            DailyRewardContent content = Instantiate(DailyRewardContent, Content);
            // Moving each new row to the end keeps the rows in record order.
            content.transform.SetAsLastSibling();
            content.InitUI(records[i]);
        }
        // The template is hidden only after the loop, because Instantiate copies its active state
        // and rows cloned from a hidden template would start hidden too.
        DailyRewardContent.gameObject.SetActive(false);

        // Only one claim a day.
        ClaimButton.interactable = SingletonMono<DailyRewardManager>.instance.CanClaimReward();
    }
}

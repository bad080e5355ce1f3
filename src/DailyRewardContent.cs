/*
 * Fills one day cell of the daily reward grid from its config. It compares the cell's day index
 * with the manager's claimed day to show the claimed, today or upcoming state, and it sets the
 * reward sprite and amount.
 */
using UnityEngine;
using UnityEngine.UI;
using AFramework;
using AFramework.UI;
using DunkMaster;

public class DailyRewardContent : UIBehaviour
{
    public GameObject Connector;
    public Image HighlightImage;
    public Image RewardImage;
    public Text ClaimedText;
    public Text TodayText;
    public Text AmountText;

    public void InitUI(DailyRewardConfigData config)
    {
        // The connector is hidden when DayIndex % 4 == 3, for example on days 3, 7 and 11.
        Connector.SetActive(config.DayIndex % 4 == 3 ? false : true);
        // With a claimed day of 2, days 0 and 1 show as claimed, day 2 shows the today label and
        // highlight, and later days show neither.
        ClaimedText.gameObject.SetActive(config.DayIndex < SingletonMono<DailyRewardManager>.instance.GetClaimedDay());
        TodayText.gameObject.SetActive(config.DayIndex == SingletonMono<DailyRewardManager>.instance.GetClaimedDay());
        HighlightImage.gameObject.SetActive(config.DayIndex == SingletonMono<DailyRewardManager>.instance.GetClaimedDay());
        RewardImage.sprite = SingletonMono<GameManager>.instance.RewardSprite[((int)config.Reward.Type)];
        AmountText.text = "x" + config.Reward.Amount.ToString();
    }
}

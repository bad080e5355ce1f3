using AFramework;
using DunkMaster;
using Xunit;

public class AchievementTests : World
{
    private const string Row = "PopupAchievement(Clone)/Content/AchievementContent(Clone)#";

    private static bool Badge
    {
        get { return MainMenu.instance.AchievementNoti.gameObject.activeSelf; }
    }

    [Fact]
    public void AFinishedBasketCountsOnItsAchievementRow()
    {
        // Past the shoot and swipe hints the character shoots the first basket to its floor;
        // the dunk that finishes it needs the first artifact (the dunk tutorial).
        Play("tap", "tap", "tap", "wait 22");
        Play("click ArtifactButton", "click ArtifactTabContent(Clone)#0/UpgradeButton", "click ArtifactTab/CloseButton", "wait 6");
        Assert.True(Badge);
        string rows = Play("click AchievementButton", "show");

        Assert.Contains(Row + "6/NameText: Basket Breaker\n", rows);
        Assert.Contains(Row + "6/CurrentText: 1/50\n", rows);
        Assert.Contains(Row + "6/ClaimButton [button, disabled]", rows);
        Assert.Contains(Row + "0/CurrentText: 1/3\n", rows);
        Assert.Contains(Row + "0/ClaimButton [button]", rows);
    }

    [Fact]
    public void ReachingATierShowsTheBadgeAndClaimingPaysItOnce()
    {
        Assert.False(Badge);
        // Billionaire: own 1000 gold for 5 diamonds, then 100000 for 10.
        GameData.instance.AddGold(2000);
        Assert.True(Badge);

        GameData.instance.UseGold(1500);
        string rows = Play("click AchievementButton", "show");
        Assert.False(Badge);
        // The row counts towards the next tier and offers the reached one.
        Assert.Contains(Row + "3/CurrentText: 2010/100000\n", rows);
        Assert.Contains(Row + "3/RewardText: 5\n", rows);
        Assert.Contains(Row + "3/ClaimButton [button]", rows);

        string claimed = Play("click " + Row + "3/ClaimButton", "click " + Row + "3/ClaimButton", "show");
        Assert.Equal(15, GameData.instance.GetCurrentDiamond().ToLong());
        Assert.Contains(Row + "3/RewardText: 10\n", claimed);
        Assert.Contains(Row + "3/ClaimButton [button, disabled]", claimed);
        AchievementContent row = PopupManager.instance.GetComponentInChildren<PopupAchievement>().GetComponentsInChildren<AchievementContent>()[3];
        Assert.True(row.StarImage[0].gameObject.activeSelf);
        Assert.False(row.StarImage[1].gameObject.activeSelf);

        Play("click PopupAchievement(Clone)/CloseButton");
        Assert.False(Badge);
    }
}

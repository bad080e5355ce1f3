/*
 * Tests the daily reward popup using saves edited before start. StartAtLevel and RestartAfter take
 * an action that runs on the save, and here SetSave sets LastClaimedDate to 0 so the last claim
 * falls on an earlier day. Each claim advances to the next record, whether diamonds or a booster.
 */
using System;
using AFramework;
using DunkMaster;
using Xunit;

public class DailyRewardTests : SavedWorld
{
    [Fact]
    public void AClaimPaysTheDaysRewardOnceADay()
    {
        StartAtLevel(2, () => SetSave("dailyreward", "LastClaimedDate", 0));
        string screen = Play("wait 1", "show");
        Assert.Contains("DailyRewardContent(Clone)#0/TodayText: Today\n", screen);
        Assert.Contains("DailyRewardContent(Clone)#0/AmountText: x5\n", screen);
        Assert.Contains("DailyRewardContent(Clone)#7/AmountText: x50\n", screen);

        screen = Play("click ClaimButton", "wait 1", "show");
        // Claiming day 0's x5 leaves 15 diamonds, so 10 were held before.
        Assert.Equal("15", Singleton<GameData>.instance.GetCurrentDiamond().ToString());
        Assert.DoesNotContain("PopupDailyReward", screen);

        // The same day: no popup, no claim.
        Restart();
        Assert.DoesNotContain("PopupDailyReward", Play("wait 1", "show"));
        Assert.False(SingletonMono<DailyRewardManager>.instance.CanClaimReward());

        // A later day pays the second record (one autotap booster).
        RestartAfter(() => SetSave("dailyreward", "LastClaimedDate", 0));
        screen = Play("wait 1", "show");
        // Record 0 now shows Claimed and record 1 is today, so the claimed count moved up by one.
        Assert.Contains("#0/ClaimedText: Claimed\n", screen);
        Assert.Contains("#1/TodayText: Today\n", screen);
        Play("click ClaimButton");
        Assert.Equal(1, SingletonMono<BoosterManager>.instance.GetBoosterRemain(ActionBoosterType.Autotap));
        // Diamonds stay at 15 because this claim pays a booster instead.
        Assert.Equal("15", Singleton<GameData>.instance.GetCurrentDiamond().ToString());
    }

    [Fact]
    public void NoPopupAtLevelOneOrOnceEveryRewardIsClaimed()
    {
        // A later day at level 1, before any prestige, waits for level 2.
        StartAtLevel(1, () => SetSave("dailyreward", "LastClaimedDate", 0));
        Assert.DoesNotContain("PopupDailyReward", Play("wait 1", "show"));

        StartAtLevel(3, () =>
        {
            SetSave("dailyreward", "LastClaimedDate", 0);
            // ClaimedDay 8 covers records 0 to 7, every one shown, so a later day leaves nothing
            // to claim.
            SetSave("dailyreward", "ClaimedDay", 8);
        });
        Assert.DoesNotContain("PopupDailyReward", Play("wait 1", "show"));
        Assert.False(SingletonMono<DailyRewardManager>.instance.CanClaimReward());
    }
}

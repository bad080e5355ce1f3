using System;
using System.IO;
using System.Text.RegularExpressions;
using AFramework;
using DunkMaster;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A world whose save files (as the game wrote them) are edited between quit and the next start:
/// to let time pass, or to start as a player further on.
/// </summary>
public abstract class SavedWorld : World
{
    protected void RestartAfter(Action edit)
    {
        Play("quit");
        edit();
        Game.Start();
    }

    /// <summary>
    /// Clicks without the frame the click command runs, so no basket pays in between.
    /// </summary>
    protected static void ClickNow(Button button)
    {
        Assert.True(EngineHost.Click(button.gameObject));
    }

    protected static BigInteger Gold()
    {
        return Singleton<GameData>.instance.GetCurrentGold();
    }

    protected void EditSave(string key, string pattern, string replacement)
    {
        string path = Path.Combine(SaveFolder, key + ".json");
        File.WriteAllText(path, Regex.Replace(File.ReadAllText(path), pattern, replacement));
    }

    protected void SetSave(string key, string field, object value)
    {
        EditSave(key, "\"" + field + "\":(\"[^\"]*\"|-?\\d+)", "\"" + field + "\":" + value);
    }

    /// <summary>
    /// Starts again past the given tutorials (all by default), the first artifact (the dunk)
    /// unlocked, at this level, with today's daily reward out of the way; then edit, if any.
    /// </summary>
    protected void StartAtLevel(int level, Action edit = null, string tutorials = "0,1,2,3,4,5,6,7")
    {
        RestartAfter(() =>
        {
            EditSave("tutorial", "\"CompletedList\":\\[[^\\]]*\\]", "\"CompletedList\":[" + tutorials + "]");
            EditSave("artifact", "\"LevelList\":\\[0", "\"LevelList\":[1");
            SetSave("stage", "CurrentLevel", level);
            SetSave("dailyreward", "LastClaimedDate", DateTime.UtcNow.DayOfYear);
            if (edit != null)
            {
                edit();
            }
        });
    }
}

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
        Assert.Equal("15", Singleton<GameData>.instance.GetCurrentDiamond().ToString());
        Assert.DoesNotContain("PopupDailyReward", screen);

        // The same day: no popup, no claim.
        Restart();
        Assert.DoesNotContain("PopupDailyReward", Play("wait 1", "show"));
        Assert.False(SingletonMono<DailyRewardManager>.instance.CanClaimReward());

        // A later day pays the second record (one autotap booster).
        RestartAfter(() => SetSave("dailyreward", "LastClaimedDate", 0));
        screen = Play("wait 1", "show");
        Assert.Contains("#0/ClaimedText: Claimed\n", screen);
        Assert.Contains("#1/TodayText: Today\n", screen);
        Play("click ClaimButton");
        Assert.Equal(1, SingletonMono<BoosterManager>.instance.GetBoosterRemain(ActionBoosterType.Autotap));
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
            SetSave("dailyreward", "ClaimedDay", 8);
        });
        Assert.DoesNotContain("PopupDailyReward", Play("wait 1", "show"));
        Assert.False(SingletonMono<DailyRewardManager>.instance.CanClaimReward());
    }
}

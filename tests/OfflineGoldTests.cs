using System;
using AFramework;
using DunkMaster;
using Xunit;

public class OfflineGoldTests : SavedWorld
{
    /// <summary>
    /// The saved time of focus loss, moved back as if the player had been away.
    /// </summary>
    private void Away(TimeSpan time)
    {
        SetSave("offlinegold", "OfflineGoldDate", "\"" + (DateTime.UtcNow - time).ToString() + "\"");
    }

    [Fact]
    public void AnHourAwayPaysGetOfflineGoldNumbersAmountOnClaim()
    {
        StartAtLevel(10, () => Away(TimeSpan.FromHours(1)));
        string screen = Play("wait 3", "show");

        // 60 minutes x 17 gold a basket / level 10, under the cap of 10 baskets.
        BigInteger amount = OfflineGold.GetOfflineGoldNumber(60);
        Assert.Equal("102", amount.ToString());
        Assert.Contains("PopupOfflineGold(Clone)/AmountText: 102\n", screen);

        BigInteger before = Gold();
        ClickNow(UnityEngine.Object.FindObjectOfType<PopupOfflineGold>().ClaimButton);
        Assert.Equal((before + amount).ToString(), Gold().ToString());
        Assert.DoesNotContain("PopupOfflineGold", Play("wait 0.1", "show"));
    }

    [Fact]
    public void ShortAbsencesAndUnfinishedTutorialsPayNothingAndSmallSumsRiseToFifty()
    {
        StartAtLevel(10, () => Away(TimeSpan.FromMinutes(2.5)));
        Assert.DoesNotContain("PopupOfflineGold", Play("wait 3", "show"));

        StartAtLevel(10, () => Away(TimeSpan.FromHours(1)), "0,1,2,3,4,5,6");
        Assert.DoesNotContain("PopupOfflineGold", Play("wait 3", "show"));

        // 3 minutes x 5 gold / level 2 is 7.
        StartAtLevel(2, () => Away(TimeSpan.FromMinutes(3.5)));
        Assert.Contains("PopupOfflineGold(Clone)/AmountText: 50\n", Play("wait 3", "show"));
    }
}

/*
 * Tests the shop. Diamond-priced rows buy gold and a random booster, and store-priced rows grant
 * nothing until IAPManager is set to paid. The free VIP trial counts down, ends and leads to a VIP
 * offer that an unpaid store cannot complete. ShopManager.LastMessage is read to see why a store
 * purchase was refused.
 */
using System;
using System.IO;
using AFramework;
using DunkMaster;
using SIS;
using Xunit;

public class ShopTests : World
{
    /// <summary>
    /// Prefixing the row paths ties each asserted line to the shop tab, not to any other row with
    /// the same name.
    /// </summary>
    private const string Rows = "ShopTab/ShopTabContentHolder/";

    private static GameData Data
    {
        get { return Singleton<GameData>.instance; }
    }

    [Fact]
    public void TheShopSellsGoldAndBoostersForDiamondsAndListsStorePrices()
    {
        // The added 90 on top of the starting 10 gives 100 diamonds, enough for both rows bought
        // below.
        Data.AddDiamond(90);
        string shop = Play("click ShopButton", "show");

        Assert.Contains(Rows + "ShopItemPrefab(Clone)#0/DescriptionText: Get 250 gold\n", shop);
        Assert.Contains(Rows + "ShopItemPrefab(Clone)#0/DiamondPrice: 50\n", shop);
        Assert.Contains(Rows + "com.diamond1/RealMoneyPrice: $0.99\n", shop);
        Assert.Contains("VipTabContent/TryTempButton [button]", shop);

        string bought = Play("click ShopItemPrefab(Clone)#0/BuyButton", "click ShopItemPrefab(Clone)#1/BuyButton", "show");

        // Gold: 10 + 250 = 260. Diamonds: 100 - 50 for row #0 - 10 for row #1 = 40.
        Assert.Contains("Gold/GoldAmount: 260\n", bought);
        Assert.Contains("Diamond/DiamondAmount: 40\n", bought);
        // One random booster: stored, or running at once (x2 reward).
        Assert.Matches(@"BoostButton\d/(AmountText: x1|TimeText: \d\d:\d\d)\n", bought);
        // Row #1 also opens a booster chest popup.
        Assert.NotNull(PopupManager.instance.GetComponentInChildren<PopupOpenBoosterChest>());
    }

    [Fact]
    public void ARealMoneyPurchaseIsGrantedOnlyWhenPaidAndRestoreAnswers()
    {
        Play("click ShopButton", "click com.diamond1/BuyButton");

        // With no paid flag the purchase grants nothing, and diamonds stay at the starting 10.
        Assert.Equal(10, Data.GetCurrentDiamond().ToLong());
        Assert.Contains("no store", ShopManager.LastMessage);

        // After this call store purchases succeed, and com.diamond1 adds 100 diamonds (10 to 110).
        IAPManager.SetPaidForTest(true);
        Play("click com.diamond1/BuyButton");
        Assert.Equal(110, Data.GetCurrentDiamond().ToLong());

        // The chest from its own row, with no popup open, pays without a fault.
        StringWriter errors = new StringWriter();
        // Console.Error is redirected only around the click, so any error text written during it
        // is captured and must be empty. The real stream is put back right after the click.
        TextWriter stderr = Console.Error;
        Console.SetError(errors);
        Play("click com.chest/BuyButton");
        Console.SetError(stderr);
        Assert.Equal("", errors.ToString());
        // The chest row adds 200 diamonds: 110 to 310.
        Assert.Equal(310, Data.GetCurrentDiamond().ToLong());

        // The chest PopupSuggestIAP offers, over another popup, pays diamonds and level-scaled
        // gold, and closes it.
        long gold = (Data.GetCurrentGold() + 100 * LevelManager.instance.GetCurrentLevelConfig().EnemyReward).ToLong();
        // The PopupOK underneath shows that the chest closes only PopupSuggestIAP. The PopupOK is
        // dismissed after the checks.
        PopupManager.instance.Push("PopupOK", "", "");
        PopupManager.instance.Push("PopupSuggestIAP", null);
        string chest = Play("click PopupSuggestIAP(Clone)/BuyButton", "show");
        // Another 200 diamonds: 310 to 510.
        Assert.Equal(510, Data.GetCurrentDiamond().ToLong());
        Assert.Equal(gold, Data.GetCurrentGold().ToLong());
        Assert.DoesNotContain("PopupSuggestIAP", chest);
        Play("click PopupOK(Clone)/OKButton");

        // Restore needs no row price and answers with a PopupOK message.
        string restore = Play("click restore/BuyButton", "show");
        Assert.Contains("PopupOK(Clone)/MessageText: All item has been restored!", restore);
    }

    [Fact]
    public void TheFreeVipTrialCountsDownThenOffersVipWhichStaysUnpaid()
    {
        // The shoot and swipe tutorials end first: the offer waits for any running tutorial.
        Play("tap", "tap", "tap", "click ShopButton", "click TryTempButton");
        string trying = Play("wait 30", "show");

        Assert.Contains("VipTabContent/tryText: Trying\n", trying);
        Assert.Contains("VipTabContent/RealTryMoneyPrice: 00:00:30\n", trying);

        // The further 31 seconds take the countdown past zero.
        string ended = Play("wait 31", "show");

        // Once the trial is over, the trial flag is cleared, the try button is gone and the VIP
        // offer popup is up.
        Assert.False(Data.IsTryingForeverBooster(GameData.ForeverBoosterType.VIP));
        Assert.Contains("VipTabContent/tryText: Try 1hour\n", ended);
        Assert.DoesNotContain("TryTempButton", ended);
        Assert.Contains("PopupBuyVIP(Clone)/BuyButton [button]", ended);

        Play("click PopupBuyVIP(Clone)/BuyButton");
        // Without a real store the offer sells nothing.
        Assert.False(Data.IsBoughtForeverBooster(GameData.ForeverBoosterType.VIP));
        Assert.Contains("no store", ShopManager.LastMessage);
    }
}

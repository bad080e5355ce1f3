/*
 * Checks the booster tab. Stat rows spend diamonds to level up and stop at a max level. A forever
 * booster is bought with diamonds or, when diamonds are short, brings up PopupSuggestIAP. The
 * tab's new-item badge stays off until the swipe tutorial is complete.
 */
using AFramework;
using DunkMaster;
using Xunit;

public class StatTests : World
{
    /// <summary>
    /// Rows are addressed by clone index: booster rows #0 and #3, and shop row #0 for the x2 damage
    /// forever booster.
    /// </summary>
    private const string Accuracy = "BoosterTabContent(Clone)#0/";
    private const string Speed = "BoosterTabContent(Clone)#3/";
    private const string X2Damage = "ShopTabContent(Clone)#0/";

    [Fact]
    public void TheAccuracyRowSpendsItsDiamondPriceAndRaisesAccuracy()
    {
        string screen = Play("click BoosterTabButton", "click " + Accuracy + "UpgradeButton", "show");

        // The starting 10 diamonds pay this upgrade exactly, leaving 0, so the next price of 20 is
        // out of reach and the button is disabled.
        Assert.Contains("Diamond/DiamondAmount: 0\n", screen);
        Assert.Contains(Accuracy + "LevelText: Level: 2\n", screen);
        // The displayed text holds a literal backslash and n, not a line break.
        Assert.Contains(Accuracy + "DescriptionText: A shoot have 72% \\ngo in basket\n", screen);
        Assert.Contains(Accuracy + "PriceText: 20\n", screen);
        Assert.Contains(Accuracy + "UpgradeButton [button, disabled]", screen);
        Assert.Equal(72, MainCharacter.instance.GetAccuracy());
    }

    [Fact]
    public void AStatStopsAtItsMaxLevel()
    {
        GameData.instance.AddDiamond(990);
        Play("click BoosterTabButton");
        for (int i = 0; i < 5; ++i)
        {
            Play("click " + Speed + "UpgradeButton");
        }

        // Speed 1 -> 6 (its max) for 30 + 40 + 50 + 60 + 70.
        string screen = Play("show");
        // Diamonds: 10 + 990 = 1000, less 250 for the five upgrades, leaves 750.
        Assert.Contains("Diamond/DiamondAmount: 750\n", screen);
        Assert.Contains(Speed + "LevelText: Level: 6\n", screen);
        Assert.Contains(Speed + "PriceText: MAX LV\n", screen);
        Assert.Contains(Speed + "UpgradeButton [button, disabled]", screen);

        // Calling UpgradeSpeed directly at max level changes neither the level nor the diamonds.
        MainCharacter.instance.UpgradeSpeed();
        Assert.Equal(6, MainCharacter.instance.GetSpeedLv());
        Assert.Equal("750", GameData.instance.GetCurrentDiamond().ToString());
    }

    [Fact]
    public void AForeverBoosterIsBoughtWithDiamondsOrSuggestsIAPWhenShort()
    {
        // With only the starting 10 diamonds the buy spends nothing and suggests a store purchase
        // instead.
        string screen = Play("click BoosterTabButton", "click " + X2Damage + "BuyButton", "show");

        Assert.Contains("PopupSuggestIAP(Clone)/BuyButton [button]", screen);
        Assert.Contains("Diamond/DiamondAmount: 10\n", screen);
        Assert.False(GameData.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.x2Damage));

        GameData.instance.AddDiamond(1000);
        // The suggestion popup is closed first. With 1010 diamonds the buy then leaves 10, so the
        // booster costs 1000.
        screen = Play("click PopupSuggestIAP(Clone)/CloseButton", "click " + X2Damage + "BuyButton", "show");

        Assert.DoesNotContain("PopupSuggestIAP", screen);
        Assert.Contains("Diamond/DiamondAmount: 10\n", screen);
        Assert.Contains(X2Damage + "RealMoneyPrice: Bought\n", screen);
        Assert.Contains(X2Damage + "BuyButton [button, disabled]", screen);
        Assert.True(GameData.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.x2Damage));
    }

    [Fact]
    public void TheBoosterTabBadgeWaitsForTheSwipeTutorial()
    {
        TabButton boosterButton = MainMenu.instance.BoosterTabButton;
        GameData.instance.AddDiamond(10);
        // While the tutorials are still running, gaining diamonds does not light the badge.
        Assert.False(boosterButton.NewIcon.gameObject.activeSelf);

        // The tap ends the shoot tutorial, the swipe starts and ends the swipe tutorial.
        Play("tap", "wait 0.5", "swipe", "wait 0.5");
        Assert.True(TutorialManager.instance.IsCompleteTutorial((int)TutorialType.SwipeTutorial));
        // After the swipe tutorial, the same 10 diamonds do light the badge.
        GameData.instance.AddDiamond(10);
        Assert.True(boosterButton.NewIcon.gameObject.activeSelf);

        Play("click BoosterTabButton");
        // Opening the tab clears the badge.
        Assert.False(boosterButton.NewIcon.gameObject.activeSelf);
    }
}

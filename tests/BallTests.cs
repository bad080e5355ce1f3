/*
 * Checks the ball tab. Upgrade prices follow BaseCost * 115^Level / 100^Level in whole numbers,
 * holding the upgrade button repeats it until the gold runs out, and the next ball unlocks in
 * order with the tab's badge tracking affordability. CSV files under the save folder's
 * OfflineConfig override ball and level values once the game restarts.
 */
using System.IO;
using AFramework;
using DunkMaster;
using Xunit;

public class BallTests : World
{
    private const string Row0 = "BallTabContent(Clone)#0/";
    private const string Row1 = "BallTabContent(Clone)#1/";

    [Fact]
    public void TheBallTabUpgradesTheFirstBallForItsFormulaPrice()
    {
        // After paying 13 the screen shows 987, so 10 gold were held before these 990.
        GameData.instance.AddGold(990);

        string screen = Play("click BallButton", "click " + Row0 + "UpgradeButton", "show");

        // BaseCost * 115 ^ Level / 100 ^ Level in whole numbers: 10 * 1.15^2 -> 13, then 15.
        Assert.Contains("Gold/GoldAmount: 987\n", screen);
        Assert.Contains(Row0 + "LevelText: Level: 2\n", screen);
        Assert.Contains(Row0 + "DescriptionText: Damage: 15\n", screen);
        Assert.Contains(Row0 + "UpgradePrice: 15\n", screen);
        // The character's damage matches the row's text, so the tab and the character read the
        // same ball level.
        Assert.Equal("15", MainCharacter.instance.GetCurrentDamage().ToString());
    }

    [Fact]
    public void HoldingUpgradeRepeatsUntilTheGoldRunsOut()
    {
        // 10 + 35 gold pays levels 2, 3 and 4 (13 + 15 + 17); level 5 costs 20.
        GameData.instance.AddGold(35);

        // The hold stops by itself once gold cannot cover the next price of 20, which also
        // disables the button.
        string screen = Play("click BallButton", "hold " + Row0 + "UpgradeButton 2", "show");

        Assert.Contains(Row0 + "LevelText: Level: 4\n", screen);
        Assert.Contains("Gold/GoldAmount: 0\n", screen);
        Assert.Contains(Row0 + "UpgradeButton [button, disabled]", screen);
    }

    [Fact]
    public void BallsUnlockInOrderAndTheBadgeShowsWhenTheNextIsAffordable()
    {
        TabButton ballButton = MainMenu.instance.BallButton;
        // The badge starts hidden while no further ball is affordable.
        Assert.False(ballButton.NewIcon.gameObject.activeSelf);

        // The Fire Ball unlocks for 200 * 1.15 = 230.
        GameData.instance.AddGold(300);
        // Adding gold is enough to show the badge, without opening the tab.
        Assert.True(ballButton.NewIcon.gameObject.activeSelf);

        string screen = Play("click BallButton", "show");
        // Opening the tab clears the badge.
        Assert.False(ballButton.NewIcon.gameObject.activeSelf);
        Assert.Contains(Row1 + "UpgradeText: Unlock\n", screen);
        Assert.Contains(Row1 + "UpgradeButton [button]", screen);

        screen = Play("click " + Row1 + "UpgradeButton", "show");
        // 10 held plus 300 added is 310, minus the 230 unlock leaves 80.
        Assert.Contains("Gold/GoldAmount: 80\n", screen);
        Assert.Contains(Row1 + "LevelText: Level: 1\n", screen);
        Assert.Equal(2, BallSkinManager.instance.GetUnlockNum());
        // BallMaster's points match the two unlocked balls.
        Assert.Equal(2, AchievementManager.instance.GetAchievementData(AchievementIndex.BallMaster).CurrentPoint);

        // The Ice Ball (3450) is out of reach: no badge after the tab closes.
        Play("click BallTab/CloseButton");
        Assert.False(ballButton.NewIcon.gameObject.activeSelf);
    }

    [Fact]
    public void OfflineCsvFilesReplaceBallAndLevelValues()
    {
        string folder = Path.Combine(SaveFolder, "OfflineConfig");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "BallConfig.csv"),
            "Name,BaseDamage,UpgradeCostFormular\nBig Ball,99,BaseCost * Level\n,,\n");
        File.WriteAllText(Path.Combine(folder, "LevelConfig.csv"), "EnemyHP\n500\n");

        // Restart makes the game start again after the files are written, and every assert below
        // follows it.
        Restart();
        string screen = Play("click BallButton", "show");

        Assert.Contains(Row0 + "NameText: Big Ball\n", screen);
        Assert.Contains(Row0 + "DescriptionText: Damage: 99\n", screen);
        // 20 is BaseCost 10 times Level 2. That is the same Level to which the asset's formula
        // raises 1.15 for the price of 13.
        Assert.Contains(Row0 + "UpgradePrice: 20\n", screen);
        // Empty cells keep the asset's values.
        Assert.Contains(Row1 + "NameText: Fire Ball\n", screen);
        Assert.Contains(Row1 + "DescriptionText: Damage: 60\n", screen);
        // Only the 500 maximum from LevelConfig.csv is matched, because the current HP in front of
        // it is not fixed.
        Assert.Matches(@"HPText: \d+/500\n", screen);
    }
}

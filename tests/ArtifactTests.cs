/*
 * Drives the artifact tab through Play command strings and checks the text that the "show" command
 * returns, along with the game data and managers that the clicks change. Rows are addressed by the
 * Row prefix plus an index and a slash. Price reads row 6's price, which the tests use to follow
 * the next unlock price. The last test checks that prestige resets gold, level and ball level
 * while paying medals.
 */
using System.Text.RegularExpressions;
using AFramework;
using DunkMaster;
using Xunit;

public class ArtifactTests : World
{
    /// <summary>
    /// Every row path is this prefix plus the row index and a slash, e.g. Row + "2/PriceText".
    /// </summary>
    private const string Row = "ArtifactTabContent(Clone)#";

    private static GameData Data
    {
        get { return Singleton<GameData>.instance; }
    }

    /// <summary>
    /// The unlock price the last row shows.
    /// </summary>
    private static string Price(string screen)
    {
        // Takes the run of non-space characters after "6/PriceText: " up to the newline. A failed
        // match gives an empty Groups[1] value, so a screen without that line yields "" rather
        // than throwing.
        return Regex.Match(screen, Regex.Escape(Row) + @"6/PriceText: (\S+)\n").Groups[1].Value;
    }

    [Fact]
    public void TheFirstArtifactUnlocksFreeAndPreviewsItsDunk()
    {
        // At the start, Power Glove sits in row 2 for free and prestige is still disabled.
        string tab = Play("click ArtifactButton", "show");

        Assert.Contains(Row + "2/NameText: Power Glove\n", tab);
        Assert.Contains(Row + "2/PriceText: Free\n", tab);
        Assert.Contains("ArtifactTab/PrestigeButton [button, disabled]", tab);

        // After the unlock, the row shows level 1 with a 50 price, which is the diamond step the
        // next test pays, and row 0's price becomes 1, the first medal unlock.
        string unlocked = Play("click " + Row + "2/UpgradeButton", "click " + Row + "2/PreviewButton", "show");

        Assert.Contains(Row + "2/LevelText: Level: 1\n", unlocked);
        Assert.Contains(Row + "2/UpgradeText: Upgrade\n", unlocked);
        Assert.Contains(Row + "2/PriceText: 50\n", unlocked);
        Assert.Contains(Row + "0/PriceText: 1\n", unlocked);
        Assert.Equal("dunk2", DunkPreview.instance.mSkeletonAnimation.AnimationName);
    }

    [Fact]
    public void UnlocksCostZeroOneTwoFourMedalsAndUpgradesCostDiamonds()
    {
        // The four clicks pay Free, 1, 2 and 4 medals, 7 in all, leaving 3 of the 10. The next
        // price, 10, is then out of reach, so row 6's button is disabled.
        Data.AddMedal(10);
        string prices = Price(Play("click ArtifactButton", "show"));
        for (int i = 0; i < 4; ++i)
        {
            // Each pass clicks the next row's upgrade button and appends the price that row 6
            // shows afterwards.
            prices += " " + Price(Play("click " + Row + i + "/UpgradeButton", "show"));
        }
        Assert.Equal("Free 1 2 4 10", prices);
        Assert.Equal(3, Data.GetCurrentMedal().ToLong());
        Assert.Contains(Row + "6/UpgradeButton [button, disabled]", Play("show"));

        // Level 1 to 2 costs 50 diamonds, level 2 to 3 costs 100; short of it, nothing changes.
        Data.AddDiamond(130);
        // The 90 left after a single 50 step means 140 were held. That is less than 50 + 100, so
        // the second click cannot pay 100 from the remaining 90 and changes nothing.
        string upgraded = Play("click " + Row + "0/UpgradeButton", "click " + Row + "0/UpgradeButton", "show");
        Assert.Contains(Row + "0/LevelText: Level: 2\n", upgraded);
        Assert.Contains(Row + "0/PriceText: 100\n", upgraded);
        Assert.Contains(Row + "0/UpgradeButton [button, disabled]", upgraded);
        Assert.Equal(90, Data.GetCurrentDiamond().ToLong());
    }

    [Fact]
    public void AnUnlockedArtifactChangesWhatItNames()
    {
        MainCharacter character = MainCharacter.instance;
        // Speed and damage are read before any artifact is unlocked, so the later asserts compare
        // against these base values.
        int speed = character.GetSpeed();
        // The same seed gives the same crit roll both times.
        UnityEngine.Random.InitState(1);
        BigInteger damage = character.GetDamage().DamageValue;
        Data.AddMedal(10);
        Data.AddDiamond(50);

        string tab = Play("click ArtifactButton", "click " + Row + "6/UpgradeButton", "click " + Row + "2/UpgradeButton",
            "click " + Row + "2/UpgradeButton", "show");

        Assert.Contains(Row + "6/DescriptionText: Shoots faster when idle:\\n+1 speed per level\n", tab);
        Assert.Equal(speed + 1, character.GetSpeed());
        Assert.Contains(Row + "2/DescriptionText: Ball damage +15%\n", tab);
        // mBonus holds only the added fraction, so 0.15 plus 1 is compared with 1.15 to three
        // decimal places.
        Assert.Equal(1.15f, ArtifactManager.instance.mBonus[(int)ArtifactBonusType.BallDamageBonus] + 1, 3);
        // Reseeding with the same value replays the same crit roll, so only the 15% bonus can make
        // this damage larger than before.
        UnityEngine.Random.InitState(1);
        Assert.True(character.GetDamage().DamageValue > damage);
    }

    [Fact]
    public void PrestigeFromLevelTenPaysMedalsAndStartsOver()
    {
        LevelManager.instance.ChangeLevel(20);
        // The gold pays for the one ball upgrade below. Level 20 together with that upgrade makes
        // GetMedalWhenPrestige return 4.
        Data.AddGold(5000);
        BallSkinManager.instance.UpgradeBall(0);
        int medals = GameManager.instance.GetMedalWhenPrestige();
        Assert.Equal(4, medals);

        string popup = Play("click ArtifactButton", "click PrestigeButton", "show");
        Assert.Contains("PopupPrestigeConfirm(Clone)/TropiesGroup/TropiesAmountText: x" + medals + "\n", popup);

        string after = Play("click PrestigeConfirmButton", "show");

        // Medals end at exactly the promised 4, so none were held before. Gold, level and ball
        // level are reset, and the prestige counter reaches 1.
        Assert.Equal(medals, Data.GetCurrentMedal().ToLong());
        Assert.Equal(0, Data.GetCurrentGold().ToLong());
        Assert.Equal(1, LevelManager.instance.GetCurrentLv());
        Assert.Equal(1, BallSkinManager.instance.GetBallLevel(0));
        Assert.Equal(1, Data.GetPrestigeCounter());
        Assert.Contains("ArtifactTab/PrestigeButton [button, disabled]", after);
        // The first trophy object is active after the first prestige.
        Assert.True(MainMenu.instance.ArtifactTab.TropiesObj[0].gameObject.activeSelf);
    }
}

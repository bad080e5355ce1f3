using System.Text.RegularExpressions;
using AFramework;
using DunkMaster;
using Spine.Unity;
using Xunit;

public class BoosterTests : World
{
    [Fact]
    public void AStoredX2ScoreStartsItsTimerAndDoublesTheNextHit()
    {
        BoosterManager.instance.BuyBooster(ActionBoosterType.x2Score);
        // The tap ends the shoot tutorial; from then on the idle loop shoots by itself.
        string screen = Play("tap", "show");
        Assert.Contains("BoostButton1/AmountText: x1\n", screen);

        screen = Play("click BoostButton1", "show");
        Assert.Contains("BoostButton1/TimeText: 00:20\n", screen);
        Assert.Contains("BoostButton1 [button, disabled]", screen);

        EnemyLogic target = LevelManager.instance.GetTarget();
        BigInteger hp = target.CurrentHp;
        Match hit = NextHit();
        Assert.Equal("x2", hit.Groups[2].Value);
        Assert.Equal((hp - new BigInteger(hit.Groups[1].Value) * 2).ToString(), target.CurrentHp.ToString());

        screen = Play("wait 20", "show");
        Assert.DoesNotContain("BoostButton1/", screen);
        Assert.Contains("BoostButton1 [button]", screen);
    }

    [Fact]
    public void WithNoneStoredTheVideoGrantsOneAndShowsTheChest()
    {
        // Any booster gained unlocks the buttons; the Autotap button has none stored.
        Assert.Contains("BoostButton0 [button, disabled]", Play("show"));
        BoosterManager.instance.BuyBooster(ActionBoosterType.x2Score);

        string screen = Play("wait 0.1", "click BoostButton0", "show");
        Assert.Contains("PopupAdsBooster(Clone)/AdsButton [button]", screen);
        Assert.Equal(0, BoosterManager.instance.GetBoosterRemain(ActionBoosterType.Autotap));

        screen = Play("click PopupAdsBooster(Clone)/AdsButton", "show");
        Assert.DoesNotContain("PopupAdsBooster", screen);
        Assert.Contains("BoostButton0/AmountText: x1\n", screen);
        Assert.True(PopupManager.instance.transform.Find("PopupOpenBoosterChest(Clone)").gameObject.activeSelf);

        // The chest closes itself at the end of its one-second clip.
        Play("wait 1.1");
        Assert.False(PopupManager.instance.IsShow());
    }

    [Fact]
    public void EachBoosterWorksWhileItsTimerRunsAndTheTimersPauseInTheMenu()
    {
        Play("tap");
        BoosterManager.instance.BuyBooster(ActionBoosterType.Autotap);
        BoosterManager.instance.BuyBooster(ActionBoosterType.MoneyRain);
        // x2Reward starts the moment it is gained, for two minutes.
        BoosterManager.instance.BuyBooster(ActionBoosterType.x2Reward);
        Assert.Contains("BoostButton3/TimeText: 02:00\n", Play("wait 0.1", "show"));

        // Money rain deals 0.05 x the basket's HP x 2.5 per half second, without any shot.
        Play("click BoostButton2");
        EnemyLogic target = LevelManager.instance.GetTarget();
        BigInteger hp = target.CurrentHp;
        Play("wait 0.52");
        Assert.Equal((hp - 5).ToString(), target.CurrentHp.ToString());

        Play("click BoostButton0");
        SkeletonAnimation skeleton = MainCharacter.instance.GetComponent<SkeletonAnimation>();
        Play("wait 0.1");
        Assert.Equal(MainCharacter.instance.AutoTapAni, skeleton.AnimationName);

        // An open tab pauses the game, and the timers with it.
        string screen = Play("click BallButton", "wait 5", "show");
        Assert.Contains("BoostButton0/TimeText: 00:20\n", screen);
        Play("click BallTab/CloseButton", "wait 20.5");
        Assert.False(BoosterManager.instance.IsBoosterActived(ActionBoosterType.Autotap));
        Assert.False(BoosterManager.instance.IsBoosterActived(ActionBoosterType.MoneyRain));
        Assert.True(BoosterManager.instance.IsBoosterActived(ActionBoosterType.x2Reward));
        Assert.NotEqual(MainCharacter.instance.AutoTapAni, skeleton.AnimationName);
    }

    /// <summary>
    /// Runs frames until a flying damage text appears; returns its number and "xN" multiplier.
    /// </summary>
    private Match NextHit()
    {
        for (int frame = 0; frame < 600; ++frame)
        {
            Match hit = Regex.Match(Play("wait 0.017", "show"), @"FlyingDamage\(Clone\)#?\d*: (\d+)(x\d)?\n");
            if (hit.Success)
            {
                return hit;
            }
        }
        throw new Xunit.Sdk.XunitException("no hit within 10 s");
    }
}

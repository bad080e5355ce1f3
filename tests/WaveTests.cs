using System.Collections.Generic;
using AFramework;
using DunkMaster;
using Xunit;

public class WaveTests : World
{
    private static long Gold()
    {
        return Singleton<GameData>.instance.GetCurrentGold().ToLong();
    }

    /// <summary>
    /// The gold each of n kills of the basket pays (within one frame: no other basket comes).
    /// </summary>
    private static HashSet<long> Rewards(EnemyLogic basket, int n)
    {
        HashSet<long> rewards = new HashSet<long>();
        for (int i = 0; i < n; ++i)
        {
            long before = Gold();
            LevelManager.instance.OnEnemyDead(basket);
            rewards.Add(Gold() - before);
        }
        return rewards;
    }

    /// <summary>
    /// The reward, or twice it on a lucky roll (5% at the start).
    /// </summary>
    private static void AssertPays(long reward, HashSet<long> rewards)
    {
        Assert.Contains(reward, rewards);
        Assert.Subset(new HashSet<long> { reward, 2 * reward }, rewards);
    }

    [Fact]
    public void ABasketFinishedWithADunkPaysItsRewardAndBringsTheNextWave()
    {
        string screen = "";
        for (int i = 0; i < 40 && !screen.Contains("Finish the basket with a dunk!"); ++i)
        {
            screen = Play("tap", "wait 0.5", "show");
        }
        Assert.Contains("HPInfo/HPText: 95/100\n", screen);

        // The dunk tutorial: the first artifact (Golden Net, basket gold +100%) is free.
        Play("click ArtifactButton", "click ArtifactTabContent(Clone)#0/UpgradeButton", "click ArtifactTab/CloseButton");
        screen = Play("wait 2", "show");

        Assert.Contains("Gold/GoldAmount: 20\n", screen);
        Assert.Equal(0.1f, SingletonUI<ActionMenu>.instance.LevelProgressImage.fillAmount, 3);
        Assert.Equal(-1, LevelManager.instance.CurrentDirection);
        Assert.Equal(LevelManager.instance.GetTarget().MaxHp.ToLong(), LevelManager.instance.GetTarget().CurrentHp.ToLong());
    }

    [Fact]
    public void BeforeTheDunkTutorialABasketAtItsFloorIsFinishedAtOnce()
    {
        // The shoot tutorial ends without a touch on the action area, so the swipe tutorial
        // that a touch would start is not running either.
        TutorialManager.instance.OnTouch();
        Play("wait 1");
        EnemyLogic basket = LevelManager.instance.GetTarget();
        GameManager.instance.OnDealDamage(1000);
        string screen = Play("wait 1", "show");

        Assert.True(basket == null);
        Assert.Contains("Gold/GoldAmount: 15\n", screen);
        Assert.Contains("HPInfo/HPText: 0/100\n", screen);
        Assert.Equal(-1, LevelManager.instance.CurrentDirection);
    }

    [Fact]
    public void TheBasketRewardDoublesWithEachBoosterAndOnALuckyRoll()
    {
        Play("wait 1");
        EnemyLogic basket = LevelManager.instance.GetTarget();
        AssertPays(5, Rewards(basket, 10));

        // A fractional gold bonus counts: +50% of 5 is 7.
        Singleton<ArtifactManager>.instance.mBonus[(int)ArtifactBonusType.BasketGoldBonus] = 0.5f;
        AssertPays(7, Rewards(basket, 10));
        Singleton<ArtifactManager>.instance.mBonus[(int)ArtifactBonusType.BasketGoldBonus] = 0f;

        Singleton<GameData>.instance.BuyForeverBooster(GameData.ForeverBoosterType.x2EnemyReward);
        AssertPays(10, Rewards(basket, 10));

        BoosterManager.instance.BuyBooster(ActionBoosterType.x2Reward);
        AssertPays(20, Rewards(basket, 10));

        // Lucky at its top level: a 50% chance of twice the reward.
        Singleton<GameData>.instance.AddDiamond(10000);
        while (MainCharacter.instance.GetLuckyLv() < MainCharacter.instance.GetLuckyMaxLv())
        {
            MainCharacter.instance.UpgradeLucky();
        }
        Assert.Equal(new HashSet<long> { 20, 40 }, Rewards(basket, 30));
    }
}

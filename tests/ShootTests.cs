/*
 * These tests check shooting against one basket with 100 HP: taps and swipes throw balls, the HP
 * bar tracks damage up to its floor, the idle loop shoots only after the shoot tutorial and stops
 * while a tab is open, and touches raise the rage that time lowers. Each test starts in a fresh
 * game from World. Damage is read off the HP text through Dealt, and active pooled tap effects are
 * counted as a sign of touches.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using AFramework;
using DunkMaster;
using UnityEngine;
using Xunit;

public class ShootTests : World
{
    /// <summary>
    /// The damage dealt to the basket, as its HP text shows it ("30/100" is 30).
    /// </summary>
    private static int Dealt()
    {
        // The part before the slash is parsed, so the text must start with an integer or int.Parse
        // throws.
        return int.Parse(SingletonUI<ActionMenu>.instance.HPInfo.HPText.text.Split('/')[0]);
    }

    private static int ActiveTapEffects()
    {
        // Pooled children that are inactive are skipped; only effects showing now are counted.
        Transform pool = ObjectPool.GetPool(Resources.Load<TapEffect>("Prefabs/Effect/CFXM3_Hit_Light_A_Air")).transform;
        int count = 0;
        for (int i = 0; i < pool.childCount; ++i)
        {
            count += pool.GetChild(i).gameObject.activeSelf ? 1 : 0;
        }
        return count;
    }

    [Fact]
    public void TapsAndSwipesOnTheActionAreaThrowBallsThatDamageTheBasket()
    {
        Play("wait 2", "tap", "wait 1");
        int before = Dealt();

        // A swipe is a touch, and its drag past the cooldown is another one.
        Play("swipe");
        // Two effects: one for the touch and one for the drag.
        Assert.Equal(2, ActiveTapEffects());

        // Some throws miss (accuracy 70%); most land.
        string screen = "";
        for (int i = 0; i < 4; ++i)
        {
            screen += Play("tap", "wait 0.6", "show", "wait 0.4");
        }
        // Each landing throw deals 10, so four throws must add at least 20, which means two of the
        // four land.
        Assert.True(Dealt() >= before + 20, screen);
        Assert.Matches(@"HPInfo/HPText: \d+/100\n", screen);
        Assert.Matches(@"FlyingDamage\(Clone\)#\d: 10\n", screen);
    }

    [Fact]
    public void TheHpBarFillFollowsTheDamageUpToTheBasketsFloor()
    {
        HPBar bar = SingletonUI<ActionMenu>.instance.HPInfo;
        EnemyLogic basket = LevelManager.instance.GetTarget();
        int dealt = Dealt();

        GameManager.instance.OnDealDamage(20);
        Assert.Equal((dealt + 20) + "/100", bar.HPText.text);
        // Compared to three decimals, because the fill is the damage over 100.
        Assert.Equal((dealt + 20) / 100f, bar.FillBar.fillAmount, 3);

        // HP stops at 5% of its max, the basket can no longer be hit and waits for its finish.
        GameManager.instance.OnDealDamage(1000);
        Assert.Equal("95/100", bar.HPText.text);
        Assert.Equal(0.95f, bar.FillBar.fillAmount, 3);
        Assert.False(basket.CanTarget);
        // With CanTarget false, more damage leaves the text at 95/100.
        GameManager.instance.OnDealDamage(1);
        Assert.Equal("95/100", bar.HPText.text);
    }

    [Fact]
    public void TheIdleLoopShootsOnlyAfterTheShootTutorialAndNothingShootsWhileATabIsOpen()
    {
        // The tutorial's own shot lands, then nothing more until a touch ends the tutorial.
        Play("wait 3");
        int tutorialShot = Dealt();
        Play("wait 4");
        Assert.Equal(tutorialShot, Dealt());

        Play("tap", "wait 10");
        // Ten idle seconds must add at least 30, which is three landing shots of 10.
        Assert.True(Dealt() >= tutorialShot + 30, "idle shots: " + Dealt());

        Play("click BallButton", "wait 2");
        int paused = Dealt();
        Play("tap", "wait 4");
        Assert.Equal(paused, Dealt());
    }

    [Fact]
    public void TouchesRaiseTheRageLevelByLevelAndTimeLetsItDown()
    {
        List<RageType> changes = new List<RageType>();
        // The rage changes are recorded in order, so the rise and the fall can be compared step by
        // step.
        GameManager.instance.EventOnRageChanged += changes.Add;
        FanEffect fan = Object.FindObjectOfType<FanEffect>();

        Play("wait 2");
        for (int i = 0; i < 10; ++i)
        {
            Play("tap");
        }
        Assert.Equal(new[] { RageType.Low, RageType.Medium, RageType.High, RageType.Ultra }, changes);
        Assert.True(fan.enabled);
        Assert.Equal(0.7f, LevelManager.instance.GetMapColorTarget(), 3);

        Play("wait 5");
        Assert.Equal(new[] { RageType.Low, RageType.Medium, RageType.High, RageType.Ultra,
            RageType.High, RageType.Medium, RageType.Low, RageType.None }, changes);
        Assert.False(fan.enabled);
        Assert.Equal(1f, LevelManager.instance.GetMapColorTarget(), 3);
    }
}

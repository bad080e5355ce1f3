/*
 * Covers a level's boss fight. StartAtTheBoss writes save files for wave 10 with the tutorials and
 * the first artifact done, then restarts. The tests then enter the boss and either kill it by
 * direct damage or let its timer run out, checking the level-up and big-chest popups, the
 * boss-fail booster offer, the level progress bar and the free booster from level 2. Popups are
 * found by their object paths in the shown text or through the managers' singleton instances.
 */
using System.IO;
using AFramework;
using DunkMaster;
using Xunit;

public class BossTests : World
{
    /// <summary>
    /// Starts again from a save at the level's boss wave, with the tutorials and the first
    /// artifact (for the dunk) done; tutorial 6, the free big chest, is left to play.
    /// </summary>
    private void StartAtTheBoss(int level)
    {
        // The game is quit before the save files are replaced and started again afterwards, so the
        // new start reads them.
        Play("quit");
        File.WriteAllText(Path.Combine(SaveFolder, "stage.json"),
            "{\"CurrentLevel\":" + level + ",\"CurrentWave\":10,\"HighestLevel\":" + level + "}");
        File.WriteAllText(Path.Combine(SaveFolder, "tutorial.json"), "{\"CompletedList\":[0,1,2,3,4,5,7]}");
        File.WriteAllText(Path.Combine(SaveFolder, "artifact.json"), "{\"LevelList\":[1,0,0,0,0,0,0,0,0]}");
        Game.Start();
    }

    [Fact]
    public void ABossKillLevelsUpAndOpensTheBigChest()
    {
        StartAtTheBoss(1);
        Assert.Contains("ActionMenu/EnterBoss [button]", Play("wait 1", "show"));

        string screen = Play("click EnterBoss", "wait 1", "show");
        // One second into a 30 s timer it reads 29.0.
        Assert.Contains("BossTimer/TimerText: 29.0\n", screen);
        Assert.Contains("HPInfo/HPText: 0/500\n", screen);
        // No free booster is offered at level 1. The last test shows it from level 2 on.
        Assert.DoesNotContain("PopupFreeBooster", screen);

        // Dealing 1000 directly, twice the boss's 500 HP, kills it without any play.
        GameManager.instance.OnDealDamage(1000);
        screen = Play("wait 2", "show");
        Assert.Contains("LevelProgressText: Lv 2\n", screen);
        Assert.Contains("PopupReachLevel(Clone)/TitleText: LEVEL 2 REACHED\n", screen);
        Assert.Contains("AdsButton/AdsText: FREE THIS TIME\n", screen);
        Assert.Contains("HintText: Tap to get the big chest", screen);

        // The free chest, before boosters unlock, gives one of each of the four boosters.
        screen = Play("click AdsButton", "wait 3", "show");
        // The hint belongs to the pending tutorial 6, the free big chest, and it is gone once that
        // chest has opened.
        Assert.DoesNotContain("HintText", screen);
        for (int i = 0; i < 4; ++i)
        {
            Assert.Contains("PopupOpenBigChest(Clone)/Items/Item" + i + "/Text: x1\n", screen);
        }
        Assert.Equal(1, BoosterManager.instance.GetBoosterRemain(ActionBoosterType.Autotap));
        Assert.Equal(1, BoosterManager.instance.GetBoosterRemain(ActionBoosterType.MoneyRain));
        // x2Reward is checked as active rather than as a remaining count, unlike Autotap and
        // MoneyRain.
        Assert.True(BoosterManager.instance.IsBoosterActived(ActionBoosterType.x2Reward));

        // The new-level banner slides in once the popups are gone.
        Assert.DoesNotContain("Popup", Play("click CloseButton", "wait 0.6", "show"));
        // The banner counts as slid in once its local x drops below 500.
        Assert.True(SingletonUI<ActionMenu>.instance.LevelImage.transform.localPosition.x < 500);
    }

    [Fact]
    public void ABossTimeOutOrExitOffersABossBoosterNotBoughtYet()
    {
        StartAtTheBoss(1);
        // 31 s outlasts the 30 s timer. The fail popup appears, the boss can be entered again, and
        // ExitBoss is gone.
        string screen = Play("click EnterBoss", "wait 31", "show");
        Assert.Contains("PopupBossFail(Clone)/GetButton [button]", screen);
        Assert.Contains("ActionMenu/EnterBoss [button]", screen);
        Assert.DoesNotContain("ExitBoss", screen);

        // With x2BossTime bought the boss stays 60 s, and only x2Damage is left to offer.
        Singleton<GameData>.instance.BuyForeverBooster(GameData.ForeverBoosterType.x2BossTime);
        Play("click PopupBossFail(Clone)/CloseButton");
        screen = Play("click EnterBoss", "wait 1", "show");
        // The timer now starts at 60, so it reads 59.0 after a second, and no fail popup is shown
        // on entry.
        Assert.Contains("BossTimer/TimerText: 59.0\n", screen);
        Assert.DoesNotContain("PopupBossFail", screen);

        Play("click ExitBoss");
        PopupBossFail popup = SingletonMono<PopupManager>.instance.GetComponentInChildren<PopupBossFail>();
        // Backing out also opens the fail popup. Its sprite name is "ForeverBooster" plus the
        // enum's int value, so it must name x2Damage, the one booster not yet bought.
        Assert.Equal("ForeverBooster" + (int)GameData.ForeverBoosterType.x2Damage, popup.BoosterImage.sprite.name);
        // GetButton takes the player to the booster tab.
        Assert.Contains("BoosterTab/CloseButton [button]", Play("click GetButton", "show"));
    }

    [Fact]
    public void ALevelChangeAfterBackingOutOfTheBossCountsItsWavesAgain()
    {
        StartAtTheBoss(1);
        Play("click EnterBoss", "wait 1", "click ExitBoss", "click PopupBossFail(Clone)/CloseButton");
        Play("click SettingButton", "click CheatButton", "click NextLevelButton", "wait 1");

        LevelManager.instance.OnEnemyDead(LevelManager.instance.GetTarget());
        Play("wait 1");
        // Here a single kill fills one tenth of the bar, compared to three decimals, as on a fresh
        // level of ten waves.
        Assert.Equal(0.1f, SingletonUI<ActionMenu>.instance.LevelProgressImage.fillAmount, 3);
    }

    [Fact]
    public void FromLevelTwoABossBringsOneFreeBooster()
    {
        StartAtTheBoss(2);
        string screen = Play("click EnterBoss", "show");
        Assert.Contains("PopupFreeBooster(Clone)/CloseButton [button]", screen);
        Assert.NotNull(SingletonMono<PopupManager>.instance.GetComponentInChildren<PopupOpenBoosterChest>());

        // An active x2Reward counts as one. The loop adds the remaining counts of booster types 0
        // to 3, and the sum must be exactly the one free booster.
        int boosters = BoosterManager.instance.IsBoosterActived(ActionBoosterType.x2Reward) ? 1 : 0;
        for (int i = 0; i < 4; ++i)
        {
            boosters += BoosterManager.instance.GetBoosterRemain((ActionBoosterType)i);
        }
        Assert.Equal(1, boosters);
        Assert.DoesNotContain("PopupFreeBooster", Play("click PopupFreeBooster(Clone)/CloseButton", "show"));
    }
}

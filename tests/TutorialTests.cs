using System.IO;
using AFramework;
using DunkMaster;
using Xunit;

public class TutorialTests : World
{
    private string Hint()
    {
        string screen = Play("show");
        int at = screen.IndexOf("HintText: ");
        return at < 0 ? null : screen.Substring(at + 10, screen.IndexOf('\n', at) - at - 10);
    }

    [Fact]
    public void TheChainEndsByTouchesAndButtonClicksAndPersistsOverARestart()
    {
        Play("wait 1");
        Assert.Equal("Tap the screen to shoot!", Hint());
        Play("tap");
        Assert.Equal("Swipe across the screen to shoot even faster!", Hint());
        Play("tap");
        Assert.Null(Hint());

        // The first basket at its floor waits for the dunk tutorial.
        GameManager.instance.OnDealDamage(LevelManager.instance.GetTarget().MaxHp);
        Play("wait 0.2");
        Assert.StartsWith("Finish the basket with a dunk!", Hint());
        Play("click ArtifactButton", "click ArtifactTabContent(Clone)#0/UpgradeButton", "click ArtifactTab/CloseButton", "wait 4");
        // The dunk finished the basket; the next basket brings the accuracy tutorial.
        Assert.Contains("Gold/GoldAmount: 20\n", Play("show"));
        Assert.Equal("Open the Booster tab and upgrade your accuracy.", Hint());
        Play("click BoosterTabButton", "click BoosterTabContent(Clone)#0/UpgradeButton", "click BoosterTab/CloseButton", "wait 0.1");
        Assert.StartsWith("You have enough gold!", Hint());
        Play("click BallButton", "click BallTabContent(Clone)#0/UpgradeButton", "click BallTab/CloseButton", "wait 0.1");
        Assert.Null(Hint());

        // Level 2: the big chest is free once, its locked button ends the tutorial.
        Play("click SettingButton", "click CheatButton", "click NextLevelButton", "wait 1");
        Assert.Equal("Tap to get the big chest, free this time!", Hint());
        Assert.Contains("PopupOpenBigChest(Clone)", Play("click AdsButton", "show"));
        Assert.Null(Hint());

        Restart();
        Play("wait 1", "tap");
        Assert.Null(Hint());
        foreach (int id in new[] { 0, 1, 2, 3, 4, 6 })
        {
            Assert.True(TutorialManager.instance.IsCompleteTutorial(id), "tutorial " + id);
        }
    }

    [Fact]
    public void ATriggerWaitsForTheRunningOneAndACompletedOneIsIgnored()
    {
        Play("wait 1");
        int started = 0, completed = 0;
        TutorialManager.instance.TriggerTutorial((int)TutorialType.ShootBooster, () => started++, () => completed++);
        Assert.Equal(0, started);

        // A button click does not end a touch tutorial.
        Play("click BoosterTabButton", "click BoosterTabContent(Clone)#0/UpgradeButton", "click BoosterTab/CloseButton");
        Assert.Equal("Tap the screen to shoot!", Hint());

        // The touch ends the shoot tutorial (saved at once) and the waiting one starts.
        Play("tap");
        Assert.Contains("[0]", File.ReadAllText(Path.Combine(SaveFolder, "tutorial.json")));
        Assert.Equal(1, started);
        Assert.Equal("Open the Booster tab and upgrade your accuracy.", Hint());

        // A touch does not end a button tutorial; the row's button, locked for want of
        // diamonds, still does.
        Play("tap", "click BoosterTabButton");
        Assert.Contains("BoosterTabContent(Clone)#0/UpgradeButton [button, disabled]", Play("show"));
        Play("click BoosterTabContent(Clone)#0/UpgradeButton", "click BoosterTab/CloseButton");
        Assert.Equal(1, completed);
        Assert.False(TutorialManager.instance.OnTutorial);

        TutorialManager.instance.TriggerTutorial((int)TutorialType.ShootBooster, () => started++);
        TutorialManager.instance.TriggerTutorial((int)TutorialType.ShootTutorial);
        Assert.Equal(1, started);
        Assert.False(TutorialManager.instance.OnTutorial);
    }
}

/*
 * Skips levels with the cheat's NextLevelButton to check when the rate-us popup appears. It shows
 * at level 3, again at 6 after Later, and never after Store, even across a restart, because the
 * rated flag is saved.
 */
using AFramework;
using DunkMaster;
using Xunit;

public class RateUsTests : World
{
    [Fact]
    public void StoreSetsRatedAndLaterDoesNot()
    {
        string screen = Play("wait 1", "click SettingButton", "click CheatButton", "click NextLevelButton", "show");
        // This reaches level 2, and no popup shows yet.
        Assert.DoesNotContain("PopupRateUs", screen);

        screen = Play("click NextLevelButton", "show");
        Assert.Contains("LevelProgressText: Lv 3\n", screen);
        Assert.Contains("PopupRateUs(Clone)/LaterButton [button]", screen);
        Assert.DoesNotContain("PopupRateUs", Play("click LaterButton", "show"));
        Assert.False(Singleton<GameData>.instance.GetRated());

        // Back at the next multiple of three only.
        Assert.DoesNotContain("PopupRateUs", Play("click NextLevelButton", "click NextLevelButton", "show"));
        screen = Play("click NextLevelButton", "show");
        Assert.Contains("LevelProgressText: Lv 6\n", screen);
        Assert.Contains("PopupRateUs(Clone)/StoreButton [button]", screen);

        // The stand-in prints the URL it opens.
        System.IO.TextWriter console = System.Console.Out;
        System.IO.StringWriter printed = new System.IO.StringWriter();
        // Console output goes to a StringWriter for this one click and is restored right after, so
        // the line printed by the Application stub's OpenURL can be read.
        System.Console.SetOut(printed);
        Play("click StoreButton");
        System.Console.SetOut(console);
        Assert.Contains("OpenURL: market://details?id=", printed.ToString());
        Assert.True(Singleton<GameData>.instance.GetRated());
        Restart();
        Play("wait 1", "click SettingButton", "click CheatButton");
        // Any three level skips cross one multiple of three, so the popup would show here if the
        // rated flag had not survived the restart.
        Assert.DoesNotContain("PopupRateUs", Play("click NextLevelButton", "click NextLevelButton", "click NextLevelButton", "show"));
    }
}

/*
 * Checks the opening screen after two seconds: 10 gold, 10 diamonds, level 1, an HP readout out of
 * 100, and the shoot hint.
 */
using Xunit;

public class StartTests : World
{
    [Fact]
    public void TheFirstScreenShowsTheStartingPurseLevelAndBasket()
    {
        string screen = Play("wait 2", "show");

        Assert.Contains("Gold/GoldAmount: 10\n", screen);
        Assert.Contains("Diamond/DiamondAmount: 10\n", screen);
        Assert.Contains("LevelProgressText: Lv 1\n", screen);
        Assert.Matches(@"HPInfo/HPText: \d+/100\n", screen);
        Assert.Contains("HintText: Tap the screen to shoot!", screen);
    }
}

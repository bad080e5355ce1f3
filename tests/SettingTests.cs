/*
 * Checks the settings popup: its vibrate, sound and music toggles change the game and sound state
 * and grey out their buttons, those states hold over a restart, and the cheat popup adds diamonds,
 * medals, gold and a level.
 */
using AFramework;
using DunkMaster;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingTests : World
{
    /// <summary>
    /// A button counts as grey only when its image uses the main menu's UIGrayScaleMaterial; a null
    /// material is never grey. The method finds the first PopupSetting in the scene, so the popup
    /// must be open before it is called.
    /// </summary>
    private static bool Grey(string button)
    {
        PopupSetting popup = Object.FindObjectOfType<PopupSetting>();
        Material material = popup.transform.Find(button).GetComponent<Button>().image.material;
        return material != null && material == SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;
    }

    [Fact]
    public void AToggleThroughThePopupChangesTheStateAndKeepsItOverARestart()
    {
        Play("wait 1", "click SettingButton", "click VibrateButton", "click SoundButton", "click MusicButton");
        Assert.False(Singleton<GameData>.instance.IsEnableVibrate());
        Assert.False(SingletonMono<SoundManager>.instance.MusicState);
        Assert.False(SingletonMono<SoundManager>.instance.SFXState);
        Assert.True(Grey("VibrateButton"));

        Restart();
        Play("wait 1", "click SettingButton");
        Assert.False(Singleton<GameData>.instance.IsEnableVibrate());
        Assert.False(SingletonMono<SoundManager>.instance.MusicState);
        Assert.True(Grey("VibrateButton") && Grey("SoundButton") && Grey("MusicButton"));

        // The restored toggle starts from the saved state: one click turns it back on.
        Play("click VibrateButton");
        Assert.True(Singleton<GameData>.instance.IsEnableVibrate());
        Assert.False(Grey("VibrateButton"));
    }

    [Fact]
    public void TheCheatsAddGoldDiamondsMedalsAndTheNextLevel()
    {
        string screen = Play("wait 1", "click SettingButton", "click CheatButton", "click AddDiamondButton",
            "click AddMedalButton", "click NextLevelButton", "show");
        // The cheat takes the starting 10 diamonds to 110. The trailing newline rules out a longer
        // number that begins with the same digits.
        Assert.Contains("DiamondAmount: 110\n", screen);
        Assert.Contains("LevelProgressText: Lv 2\n", screen);
        Assert.Equal("10", Singleton<GameData>.instance.GetCurrentMedal().ToString());

        // Gold is a BigInteger, so the test compares it as text. The AddGold button is clicked
        // through EngineHost directly and must add exactly 1000000.
        BigInteger before = Singleton<GameData>.instance.GetCurrentGold();
        Assert.True(EngineHost.Click(Object.FindObjectOfType<PopupCheat>().AddGoldButton.gameObject));
        Assert.Equal((before + 1000000).ToString(), Singleton<GameData>.instance.GetCurrentGold().ToString());
    }
}

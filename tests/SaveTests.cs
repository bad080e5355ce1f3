/*
 * Checks that progress survives a restart: a scripted session earns a level, currency, upgrades
 * and settings changes, then after Restart each save file on disk is compared with the JSON its
 * owner now serializes. The filtered screen text from Progress is also compared before and after
 * the restart. Progress follows a fixed route through the ball, booster and artifact tabs and
 * keeps only the lines that show amounts, levels and prices, so nothing else on screen affects the
 * comparison. A second test trims the save before a restart, so that the save looks like one from
 * before VIP, and checks that the VIP trial still works.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AFramework;
using DunkMaster;
using UnityEngine;
using Xunit;

public class SaveTests : SavedWorld
{
    /// <summary>
    /// The purse, level and what the ball, booster and artifact tabs show.
    /// </summary>
    private string Progress()
    {
        // Each tab gets its own "show" between opening it and clicking its close button, and every
        // captured screen is appended to one string.
        string screens = Play("show", "click BallButton", "show", "click BallTab/CloseButton",
            "click BoosterTabButton", "show", "click BoosterTab/CloseButton",
            "click ArtifactButton", "show", "click ArtifactTab/CloseButton");
        // Only widget lines matching the pattern are kept. A tab row's LevelText or PriceText
        // passes only when its path runs through a Tab/Content/ node, and the dot in BoostButton.
        // stands for any one slot character.
        return string.Join("\n", screens.Split('\n').Where(line => Regex.IsMatch(line,
            "GoldAmount|DiamondAmount|LevelProgressText|BoostButton./AmountText|Tab/Content/.*(Level|Price)Text|MedalAmount")));
    }

    [Fact]
    public void ARestartKeepsEveryKindOfProgressAndTheSettings()
    {
        // Level 2 by the cheat and its free chest (boosters), then the ball, artifact and
        // accuracy tutorials, which also finish a basket (wave 1).
        Play("wait 1", "tap", "tap", "click SettingButton", "click SoundButton", "click VibrateButton",
            "click CheatButton", "click NextLevelButton", "click AddGoldButton", "click AddDiamondButton",
            "click AddMedalButton", "click PopupCheat(Clone)/CloseButton", "click PopupSetting(Clone)/CloseButton",
            "click AdsButton", "wait 0.5", "click BallButton", "click BallTabContent(Clone)#0/UpgradeButton",
            "click BallTab/CloseButton", "wait 0.5");
        // Dealing damage equal to the current target's MaxHp in a single call takes all of its
        // health at once, without scripting shots.
        GameManager.instance.OnDealDamage(LevelManager.instance.GetTarget().MaxHp);
        Play("wait 0.2", "click ArtifactButton", "click ArtifactTabContent(Clone)#0/UpgradeButton",
            "click ArtifactTab/CloseButton", "wait 4", "click BoosterTabButton",
            "click BoosterTabContent(Clone)#0/UpgradeButton", "click BoosterTab/CloseButton");
        // Tutorial ids 0 to 4 and 6 must all be complete before the restart; id 5 is not checked.
        Assert.All(new[] { 0, 1, 2, 3, 4, 6 }, id => Assert.True(TutorialManager.instance.IsCompleteTutorial(id)));
        // The filtered text is captured before the restart so the same text can be compared with
        // the text after it.
        string before = Progress();
        // These lines pin what the session earned: level 2 from the cheat, ball and booster row 0
        // at level 2, and artifact row 0 at level 1.
        Assert.Contains("Lv 2", before);
        Assert.Contains("BallTabContent(Clone)#0/LevelText: Level: 2", before);
        Assert.Contains("ArtifactTabContent(Clone)#0/LevelText: Level: 1", before);
        Assert.Contains("BoosterTabContent(Clone)#0/LevelText: Level: 2", before);

        Restart();
        // Every saved key loads back to the very data it saved (but the play time, which runs).
        Dictionary<string, ISaveData> saves = new Dictionary<string, ISaveData>
        {
            { "gamedata", Singleton<GameData>.instance }, { "stage", LevelManager.instance },
            { "maincharacter", MainCharacter.instance }, { "artifact", Singleton<ArtifactManager>.instance },
            { "achievement", Singleton<AchievementManager>.instance }, { "booster", BoosterManager.instance },
            { "ballskin", BallSkinManager.instance }, { "dailyreward", DailyRewardManager.instance },
            { "offlinegold", OfflineGold.instance }, { "tutorial", TutorialManager.instance },
            { "sound", SoundManager.instance },
        };
        // Each key names a save file in SaveFolder (key plus .json) and the object whose GetData
        // is compared with that file.
        foreach (KeyValuePair<string, ISaveData> save in saves)
        {
            string saved = File.ReadAllText(Path.Combine(SaveFolder, save.Key + ".json"));
            // Both sides are JsonUtility output, so formatting and field order line up. A field
            // that failed to load would serialize differently, unless its saved value matched the
            // default.
            Assert.Equal(WithoutPlayTime(saved), WithoutPlayTime(JsonUtility.ToJson(save.Value.GetData())));
        }
        // The wave finished before the restart must still be recorded after it.
        Assert.Contains("\"CurrentWave\":1", JsonUtility.ToJson(LevelManager.instance.GetData()));
        // The sound and vibrate clicks at the start of the session must still be in effect.
        Assert.False(SoundManager.instance.MusicState);
        Assert.False(Singleton<GameData>.instance.IsEnableVibrate());
        Assert.Equal(before, Progress());
    }

    [Fact]
    public void ASaveFromBeforeVipGetsItsFreeTry()
    {
        // The last entry of each booster array (VIP) is not in the save.
        RestartAfter(() => EditSave("gamedata", ",[^,\\[\\]]*\\]", "]"));
        Play("wait 1", "click ShopButton", "click TryTempButton");
        Assert.True(Singleton<GameData>.instance.IsTryingForeverBooster(GameData.ForeverBoosterType.VIP));
    }

    private static string WithoutPlayTime(string json)
    {
        // The pattern removes the key and its value up to the next comma or brace, leaving the
        // comma. For example, {"A":1,"TotalPlayTime":3.5,"B":2} becomes {"A":1,,"B":2}. Both sides
        // are stripped the same way, so the stray comma does not matter.
        return Regex.Replace(json, "\"TotalPlayTime\":[^,}]*", "");
    }
}

/*
 * Checks the fairy chest. It is clickable only from level 3 on and only after a wait. Its popup
 * pays the level's boss reward once through FreeButton, or GameManager.sAdsMutilReward times
 * through AdsButton, and opening the chest counts toward the OpenChest achievement.
 */
using AFramework;
using DunkMaster;
using UnityEngine;
using Xunit;

public class FairyChestTests : SavedWorld
{
    [Fact]
    public void AChestClickAndFreePayTheBossReward()
    {
        StartAtLevel(3);
        Assert.DoesNotContain("FairyChest [clickable]", Play("show"));
        Assert.Contains("FairyChest [clickable]", Play("wait 61", "show"));

        string screen = Play("click FairyChest", "show");
        Assert.Contains("PopupOpenSmallChest(Clone)/RewardText: You have earned 60\n", screen);
        Assert.DoesNotContain("FairyChest [clickable]", screen);
        Assert.Equal(1, Singleton<AchievementManager>.instance.GetAchievementData(AchievementIndex.OpenChest).CurrentPoint);

        BigInteger before = Gold();
        // The button is clicked directly on the popup found by type, and gold must rise by exactly
        // 60.
        ClickNow(Object.FindObjectOfType<PopupOpenSmallChest>().FreeButton);
        Assert.Equal((before + 60).ToString(), Gold().ToString());
    }

    [Fact]
    public void TheChestWaitsForLevelThreeAndTheVideoPaysThreeTimes()
    {
        StartAtLevel(2);
        // Even after the 61 s wait, level 2 shows no chest.
        Assert.DoesNotContain("FairyChest [clickable]", Play("wait 61", "show"));

        // The popup the chest opens pays the level's boss reward (50 at level 2) three times.
        SingletonMono<PopupManager>.instance.Push("PopupOpenSmallChest");
        BigInteger before = Gold();
        ClickNow(Object.FindObjectOfType<PopupOpenSmallChest>().AdsButton);
        Assert.Equal((before + 50 * GameManager.sAdsMutilReward).ToString(), Gold().ToString());
    }
}

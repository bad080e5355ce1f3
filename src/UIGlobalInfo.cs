/*
 * Scene singleton that holds sprites shared across popups; PopupOpenBigChest indexes
 * NormalBoosterRewardSprites by booster type 0 to 3.
 */
using UnityEngine;
using DunkMaster;
using AFramework;

public class UIGlobalInfo : SingletonMono<UIGlobalInfo>
{
    public Sprite[] NormalBoosterRewardSprites;
    public Sprite[] ForeverBoosterRewardSprites;
    public Sprite GoldRewardSprite;
    public Sprite DiamondRewardSprite;

    public Sprite PurpleButtonSprite;
    public Sprite OrangeButtonSprite;

    public Sprite VIPSprite;
}

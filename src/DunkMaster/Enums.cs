namespace DunkMaster
{
    /// <summary>
    /// 0..3 are the consumable in-game boosters (one BoostButton each); 4..7 are the player stat
    /// upgrades of the booster tab.
    /// </summary>
    public enum ActionBoosterType
    {
        Autotap = 0,
        x2Score = 1,
        MoneyRain = 2,
        x2Reward = 3,
        MCAccuracy = 4,
        MCCrit = 5,
        MCLucky = 6,
        MCSpeed = 7,
    }

    /// <summary>
    /// Slots of ArtifactManager.mBonus (9 entries); an artifact's buff adds to its slot.
    /// Slots 4 and 7 are read by no line, so no artifact adds to them.
    /// Slots whose value is cast to int (crit multiplier, idle speed, and the gold multipliers
    /// cast to BigInteger) count only whole units.
    /// </summary>
    public enum ArtifactBonusType
    {
        BasketGoldBonus = 0,
        DiamondBasketChance = 1,
        BallDamageBonus = 2,
        OfflineGoldBonus = 3,
        CritDamageBonus = 5,
        BoosterTimeBonus = 6,
        IdleSpeedBonus = 8,
    }

    public enum ItemGainReason
    {
        Buy,
        Ads,
        Event,
    }

    /// <summary>
    /// Rage levels in rising order; the effects compare them by order.
    /// </summary>
    public enum RageType
    {
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Ultra = 4,
    }

    /// <summary>
    /// Indexes GameManager.RewardSprite, so the sprites follow this order.
    /// </summary>
    public enum RewardType
    {
        Diamond = 0,
        Booster_2Hand = 1,
        Booster_FireBall = 2,
        Booster_Rain = 3,
        Booster_x2Reward = 4,
    }

    /// <summary>
    /// Indexes the achievement save list, which holds 8 entries.
    /// </summary>
    public enum AchievementIndex
    {
        DunkMaster = 0,
        BallMaster = 1,
        ShootPower = 2,
        Billionaire = 3,
        OpenChest = 4,
        ReachLevel = 5,
        DefeatBasket = 6,
    }

    /// <summary>
    /// Tutorial ids for TutorialManager.
    /// </summary>
    public enum TutorialType
    {
        ShootTutorial = 0,
        UpgradeBall = 1,
        DunkSkill = 2,
        SwipeTutorial = 3,
        ShootBooster = 4,
        OpenChestTutorial = 5,
        FreeBigChest = 6,
        OpenChestTutorial2 = 7,
    }
}

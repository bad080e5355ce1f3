/// <summary>
/// What a shop item gives. For ForeverBooster and TryForeverBooster, RewardAmount is the
/// GameData.ForeverBoosterType. TryForeverBooster is 3, the same number as
/// ForeverBoosterType.VIP, the only booster sold as a try.
/// </summary>
public enum ShopItemRewardType
{
    Gold = 0,
    Diamond = 1,
    ForeverBooster = 2,
    TryForeverBooster = 3,
    RandomBooster = 4,
}

/// <summary>
/// How a shop item is paid for; RequirementValue holds the price.
/// </summary>
public enum ItemUnlockRequirement
{
    Gold = 0,
    Diamond = 1,
    RealMoney = 2,
}

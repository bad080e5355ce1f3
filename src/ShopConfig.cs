using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A single reward granted by a shop item.
/// </summary>
[System.Serializable]
public class ShopItemReward
{
    /// <summary>
    /// Reward type.
    /// </summary>
    public ShopItemRewardType RewardType;
    /// <summary>
    /// Reward amount.
    /// </summary>
    public int RewardAmount;
}

/// <summary>
/// One purchasable entry in the shop; RequirementValue is a string so a single field can carry
/// whatever the chosen requirement type needs.
/// </summary>
[System.Serializable]
public class ShopItemConfig
{
    /// <summary>
    /// Item ID.
    /// </summary>
    public string Id;
    /// <summary>
    /// Item name.
    /// </summary>
    public string Name;
    /// <summary>
    /// Item description.
    /// </summary>
    public string Description;
    /// <summary>
    /// Item icon.
    /// </summary>
    public Sprite Icon;
    /// <summary>
    /// Item unlock requirement type.
    /// </summary>
    public ItemUnlockRequirement RequirementType;
    /// <summary>
    /// Item requirement value.
    /// </summary>
    public string RequirementValue;
    /// <summary>
    /// List of item rewards.
    /// </summary>
    public List<ShopItemReward> ShopItemRewards;
}

/// <summary>
/// Flexibe system that allow you to add new items in the designer.
/// </summary>

[CreateAssetMenu(menuName = "ScriptableObject/ShopConfig")]
public class ShopConfig : ScriptableObject
{
    /// <summary>
    /// Items are edited in the inspector; list order is the order designers entered them.
    /// </summary>
    public List<ShopItemConfig> Data;
}

using System;

namespace DunkMaster
{
    /// <summary>
    /// A reward given by GameData.ClaimReward: Amount diamonds, or Amount boosters of the type.
    /// </summary>
    [Serializable]
    public class GameReward
    {
        public RewardType Type;
        public int Amount;
    }
}

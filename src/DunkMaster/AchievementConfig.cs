using System;
using System.Collections.Generic;
using UnityEngine;

namespace DunkMaster
{
    /// <summary>
    /// One record per AchievementIndex.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/AchievementConfig")]
    public class AchievementConfig : ScriptableObject
    {
        public List<AchievementRecord> Record;
    }

    /// <summary>
    /// An achievement of MaxLevel tiers (at least 2): Requirement[i] is the ascending progress
    /// needed for tier i + 1 and Reward[i] what claiming it gives.
    /// </summary>
    [Serializable]
    public class AchievementRecord
    {
        public AchievementIndex Index;
        public string Name;
        /// <summary>
        /// Format text; {0} is the requirement.
        /// </summary>
        public string Description;
        /// <summary>
        /// Resources path of the icon sprite.
        /// </summary>
        public string IconPath;
        public int MaxLevel;
        public long[] Requirement;
        public GameReward[] Reward;
    }
}

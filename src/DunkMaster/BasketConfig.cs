using System;
using System.Collections.Generic;
using AFramework;
using UnityEngine;

namespace DunkMaster
{
    /// <summary>
    /// One entry per level, level 1 first.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/BasketConfig")]
    public class BasketConfig : ScriptableObject
    {
        public List<LevelConfig> Levels;

        /// <summary>
        /// Replaces level fields from the CSV at path when the file exists (see OfflineConfig);
        /// otherwise the asset's values stay.
        /// </summary>
        public void LoadOffline(string path)
        {
            OfflineConfig.Apply(path, Levels);
        }
    }

    /// <summary>
    /// HP and gold reward of a level's ordinary baskets and of its boss.
    /// </summary>
    [Serializable]
    public class LevelConfig
    {
        public BigInteger EnemyHP;
        public BigInteger EnemyReward;
        public BigInteger BossHP;
        public BigInteger BossReward;
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace DunkMaster
{
    /// <summary>
    /// The daily rewards in claim order, one a day.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/DailyRewardConfig")]
    public class DailyRewardConfig : ScriptableObject
    {
        public List<DailyRewardConfigData> Record;
    }

    [Serializable]
    public class DailyRewardConfigData
    {
        /// <summary>
        /// 0-based day, equal to the record's position.
        /// </summary>
        public int DayIndex;
        public GameReward Reward;
    }
}

using System;
using System.Collections.Generic;
using AFramework;
using UnityEngine;

namespace DunkMaster
{
    /// <summary>
    /// One record per ball, in unlock order.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/BallSkinConfig")]
    public class BallSkinConfig : ScriptableObject
    {
        public List<BallSkinData> Record;

        /// <summary>
        /// Replaces record fields from the CSV at path when the file exists (see OfflineConfig);
        /// otherwise the asset's values stay.
        /// </summary>
        public void LoadOffline(string path)
        {
            OfflineConfig.Apply(path, Record);
        }
    }

    /// <summary>
    /// A ball's config plus the values BallSkinManager works out from its level. The price of a
    /// level is UpgradeCostFormular, a whole-number expression over the constants BaseCost and
    /// Level (the level being bought).
    /// </summary>
    [Serializable]
    public class BallSkinData
    {
        public string Name;
        public BigInteger BaseCost;
        public BigInteger BaseDamage;
        public BigInteger UpgradeDamage;
        public string UpgradeCostFormular;

        [NonSerialized]
        public int BallIndex;
        [NonSerialized]
        public BigInteger CurrentDamage;
        /// <summary>
        /// Price of the next level, or of the unlock while the ball is locked.
        /// </summary>
        [NonSerialized]
        public BigInteger CurrentPrice;

        public BigInteger GetPrice()
        {
            return CurrentPrice;
        }
    }
}

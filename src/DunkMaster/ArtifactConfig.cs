using System;
using System.Collections.Generic;
using UnityEngine;

namespace DunkMaster
{
    /// <summary>
    /// One record per artifact; Record[i].Index must be i, and each artifact has one dunk
    /// animation.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/ArtifactConfig")]
    public class ArtifactConfig : ScriptableObject
    {
        public List<ArtifactRecord> Record;
    }

    [Serializable]
    public class ArtifactRecord
    {
        public int Index;
        public string Name;
        /// <summary>
        /// Format text; {0} is the bonus value times 100.
        /// </summary>
        public string Description;
        public Sprite IconSprite;
        public int MaxLevel;
        /// <summary>
        /// Only the first buff counts.
        /// </summary>
        public ArtifactBuff[] Buff;
    }

    /// <summary>
    /// The bonus added to slot Type: BaseValue at level 1, plus IncrementPerLv for each level
    /// after.
    /// </summary>
    [Serializable]
    public class ArtifactBuff
    {
        public ArtifactBonusType Type;
        public float BaseValue;
        public float IncrementPerLv;
    }
}

/*
 * Keeps a level per artifact in save data and turns those levels into summed bonuses that other
 * code reads through mBonus. SetData must run before Init, because Init rebuilds the bonuses from
 * mData. Init also builds the artifact tab and hooks CheckNotify to medal and diamond changes.
 * Upgrade is the only place that raises a level. A level-0 artifact is unlocked with medals,
 * priced by how many artifacts are already collected, and higher levels are paid in diamonds.
 * After each level change the bonus array is rebuilt, and CheckNotify decides whether the artifact
 * button shows its new icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DunkMaster
{
    public class ArtifactManager : AFramework.Singleton<ArtifactManager>, AFramework.ISaveData
    {
        /// <summary>
        /// Loaded from Resources by LoadConfig; GetArtifactConfig indexes its Record list directly
        /// by artifact index.
        /// </summary>
        public ArtifactConfig ArtifactConfig;
        [Serializable]
        public class ArtifactSaveData
        {
            public int SAVE_VERSION = 1;
            /// <summary>
            /// Level per artifact index, where 0 means not yet collected. The getters pad this list
            /// with zeros up to any index they are asked about, so reads alone can grow the saved
            /// list.
            /// </summary>
            public List<int> LevelList = new List<int>();
        }

        private ArtifactSaveData mData;
        /// <summary>
        /// Summed bonus per ArtifactBonusType, indexed by the enum's int value, so every buff type
        /// must stay below 9. Rebuilt from scratch by UpdateArtifactValue.
        /// </summary>
        public float[] mBonus = new float[9];
        /// <summary>
        /// The value GetDunkSkillIndex handed out last time. -1 matches no unlocked index, so the
        /// first call starts at the first collected artifact.
        /// </summary>
        private int mLastDunkSkillIndex = -1;

        public static int sMinPrestigeLv = 10;
        /// <summary>
        /// Medal price for the next unlock, indexed by how many artifacts are already collected:
        /// with two collected, the next unlock costs sUnlockCost[2] = 2.
        /// </summary>
        private static int[] sUnlockCost = new int[] { 0, 1, 2, 4, 10, 10, 10, 10,10,10,10 };
        
        public void LoadConfig()
        {
            ArtifactConfig = Resources.Load<ArtifactConfig>("Config/ArtifactConfig");
        }

        public object GetData()
        {
            return mData;
        }

        public void SetData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                mData = new ArtifactSaveData();
            }
            else
            {
                mData = JsonUtility.FromJson<ArtifactSaveData>(data);
            }
        }

        public void RegisterSaveData()
        {
            AFramework.Singleton<AFramework.SaveGameManager>.instance.RegisterMandatoryData("artifact", this);
        }

        public void Init()
        {
            LoadConfig();
            UpdateArtifactValue();
            AFramework.SingletonUI<MainMenu>.instance.ArtifactTab.InitUI();
            AFramework.Singleton<GameData>.instance.EventOnArtifactCurrencyChange += CheckNotify;
            AFramework.Singleton<GameData>.instance.EventOnDiamondChange += CheckNotify;
            CheckNotify();
        }

        private void UpdateArtifactValue()
        {
            // Bonuses are recomputed from zero each time rather than adjusted, so repeated calls
            // never double-count.
            for (int i = 0; i < mBonus.Length; ++i)
            {
                mBonus[i] = 0f;
            }

            for (int i = 0; i < ArtifactConfig.Record.Count; ++i)
            {
                // Uncollected artifacts add nothing here, even though GetArtifactValue would still
                // report their base value.
                if (GetArtifactLv(ArtifactConfig.Record[i].Index) == 0)
                {
                    continue;
                }

                // The record's Index field is used both as the LevelList slot and as the position
                // passed to GetArtifactConfig. Only the first buff of each artifact counts, and
                // artifacts that share a buff type add together.
                int index = ArtifactConfig.Record[i].Index;
                ArtifactBonusType _buffType = GetArtifactConfig(index).Buff[0].Type;
                mBonus[(int)_buffType] += GetArtifactValue(index);
            }
        }

        /// <summary>
        /// Raises one artifact by a level if it is below MaxLevel and the player can pay; each
        /// failed check returns without charging anything or changing a level.
        /// </summary>
        public void Upgrade(int index)
        {
            if (mData.LevelList.Count <= index)
            {
                for (int i = mData.LevelList.Count; i <= index; ++i)
                {
                    mData.LevelList.Add(0);
                }
            }

            if (GetArtifactLv(index) >= GetArtifactConfig(index).MaxLevel)
            {
                return;
            }

            // Collected artifacts are upgraded with diamonds, while level 0 means an unlock paid
            // in medals.
            if (GetArtifactLv(index) > 0)
            {
                int cost = GetArtifactUpgradeCost(index);
                if (AFramework.Singleton<GameData>.instance.GetCurrentDiamond() < cost)
                {
                    return;
                }

                AFramework.Singleton<GameData>.instance.UseDiamond(cost);
            }
            else
            {
                int cost = GetArtifactUnlockCost();
                if (AFramework.Singleton<GameData>.instance.GetCurrentMedal() < cost)
                {
                    return;
                }

                AFramework.Singleton<GameData>.instance.UseMedal(cost);
            }

            // The bonus array is rebuilt right after the increment, so mBonus matches the new
            // level before anything reads it, and the achievement then gets the collected count.
            ++mData.LevelList[index];
            UpdateArtifactValue();
            AFramework.Singleton<AchievementManager>.instance.AchievementSet(AchievementIndex.DunkMaster,
                CollectedArtifact());
        }

        public int GetArtifactUpgradeCost(int index)
        {
            // The cost grows linearly with the current level: going from level 3 to level 4 costs
            // 150 diamonds.
            return GetArtifactLv(index) * 50;
        }

        public int GetArtifactUnlockCost()
        {
            return sUnlockCost[CollectedArtifact()];
        }

        public int CollectedArtifact()
        {
            int count = 0;
            for (int i = 0; i < mData.LevelList.Count; ++i)
            {
                if (mData.LevelList[i] > 0)
                {
                    ++count;
                }
            }

            return count;
        }
        
        public int GetArtifactLv(int index)
        {
            if (mData.LevelList.Count <= index)
            {
                for (int i = mData.LevelList.Count; i <= index; ++i)
                {
                    mData.LevelList.Add(0);
                }
            }

            return mData.LevelList[index];
        }

        public float GetArtifactValue(int index)
        {
            if (mData.LevelList.Count <= index)
            {
                for (int i = mData.LevelList.Count; i <= index; ++i)
                {
                    mData.LevelList.Add(0);
                }
            }

            // Level 0 returns the base value, and level n returns the base plus (n - 1)
            // increments. A base of 0.1 with 0.05 per level gives 0.2 at level 3.
            ArtifactRecord _record = GetArtifactConfig(index);
            if (mData.LevelList[index] == 0)
            {
                return _record.Buff[0].BaseValue;
            }

            return _record.Buff[0].BaseValue + (_record.Buff[0].IncrementPerLv * (mData.LevelList[index] - 1));
        }

        public ArtifactRecord GetArtifactConfig(int index)
        {
            return ArtifactConfig.Record[index];
        }

        /// <summary>
        /// Cycles through collected artifact indices, one step per call, and wraps to the first
        /// after the last. With [0, 2, 5] collected and 2 returned last time, this call returns 5
        /// and the next returns 0; a remembered index that is no longer in the list restarts at the
        /// first.
        /// </summary>
        public int GetDunkSkillIndex()
        {
            List<int> _unlockedList = GetDunkSkillUnlocked();
            if (_unlockedList.Count == 1)
            {
                mLastDunkSkillIndex = _unlockedList[0];
            }
            else
            {
                int currentIndex = _unlockedList.IndexOf(mLastDunkSkillIndex);
                if (currentIndex < 0 || currentIndex == _unlockedList.Count - 1)
                {
                    mLastDunkSkillIndex = _unlockedList[0];
                }
                else
                {
                    mLastDunkSkillIndex = _unlockedList[currentIndex + 1];
                }
            }

            return mLastDunkSkillIndex;
        }

        private List<int> GetDunkSkillUnlocked()
        {
            List<int> _unlocked = new List<int>();
            for (int i = 0; i < mData.LevelList.Count; ++i)
            {
                if (mData.LevelList[i] > 0)
                {
                    _unlocked.Add(i);
                }
            }

            return _unlocked;
        }
        
        public void CheckNotify()
        {
            // No notify icon before the dunk skill tutorial is done, or while the artifact tab is
            // already open.
            if (!AFramework.SingletonMono<AFramework.TutorialManager>.instance.IsCompleteTutorial((int)TutorialType.DunkSkill))
            {
                return;
            }

            if (AFramework.SingletonUI<MainMenu>.instance.ArtifactTab.gameObject
                .activeSelf)
            {
                return;
            }

            bool _isCanUpgrade = false;
            // For prestige counts 0 to 4, reaching level 10 + 5 × prestige (10, 15, 20, 25 or 30)
            // lights the icon without checking any currency.
            if ((AFramework.Singleton<GameData>.instance.GetPrestigeCounter() == 0 &&
                AFramework.SingletonMono<LevelManager>.instance.GetCurrentLv() >= 10) || (AFramework.Singleton<GameData>.instance.GetPrestigeCounter() == 1 &&
                    AFramework.SingletonMono<LevelManager>.instance.GetCurrentLv() >= 15) || (AFramework.Singleton<GameData>.instance.GetPrestigeCounter() == 2 &&
                        AFramework.SingletonMono<LevelManager>.instance.GetCurrentLv() >= 20) || (AFramework.Singleton<GameData>.instance.GetPrestigeCounter() == 3 &&
                            AFramework.SingletonMono<LevelManager>.instance.GetCurrentLv() >= 25) || (AFramework.Singleton<GameData>.instance.GetPrestigeCounter() == 4 &&
                    AFramework.SingletonMono<LevelManager>.instance.GetCurrentLv() >= 30))
            {
                
                _isCanUpgrade = true;
            }

            if (!_isCanUpgrade)
            {
                // Otherwise the icon lights if any artifact can be unlocked with the current
                // medals, or upgraded below its MaxLevel with the current diamonds; the first
                // match ends the search.
                for (int i = 0; i < ArtifactConfig.Record.Count; ++i)
                {
                    int _artifactIndex = ArtifactConfig.Record[i].Index;
                    if (GetArtifactLv(_artifactIndex) == 0)
                    {
                        if (AFramework.Singleton<GameData>.instance
                            .GetCurrentMedal() >= GetArtifactUnlockCost())
                        {
                            _isCanUpgrade = true;
                            break;
                        }
                    }
                    else
                    {
                        if (GetArtifactLv(_artifactIndex) < ArtifactConfig.Record[i].MaxLevel &&
                            AFramework.Singleton<GameData>.instance
                                .GetCurrentDiamond() >=
                            GetArtifactUpgradeCost(_artifactIndex))
                        {
                            _isCanUpgrade = true;
                            break;
                        }
                    }
                }
            }

            if (_isCanUpgrade)
            {
                // The icon is switched on only when it is off, but it is always switched off when
                // nothing is affordable.
                if (!AFramework.SingletonUI<MainMenu>.instance.ArtifactButton.NewIcon.gameObject.activeSelf)
                {
                    AFramework.SingletonUI<MainMenu>.instance.ArtifactButton.NewIcon.gameObject
                        .SetActive(true);
                }
            }
            else
            {
                AFramework.SingletonUI<MainMenu>.instance.ArtifactButton.NewIcon.gameObject.SetActive(false);
            }
        }
    }

}

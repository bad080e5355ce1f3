/*
 * Tracks progress points and claimed reward levels for each achievement, saves them through the
 * save manager and shows or hides a main-menu badge whenever some achievement has a level ready to
 * claim. SetData must run before any progress call, because it creates the state they read. Init
 * loads the config from Resources and then refreshes the badge. Every add, set or claim ends with
 * CheckNotification, so the badge follows each change.
 */
using System.Collections.Generic;
using AFramework;
using UnityEngine;

namespace DunkMaster
{
    public class AchievementManager : Singleton<AchievementManager>, ISaveData
    {
        [System.Serializable]
        public class AchievementSaveData
        {
            public List<AchievementData> SaveData;
            public int SAVE_VERSION = 1;
        }
        
        [System.Serializable]
        public class AchievementData
        {
            public long CurrentPoint;
            /// <summary>
            /// Number of rewards already claimed, which is also the index of the next requirement
            /// and reward.
            /// </summary>
            public int ClaimedLevel;
        }

        public AchievementConfig AchievementConfig;
        
        private AchievementSaveData mData;

        public void LoadConfig()
        {
            AchievementConfig = Resources.Load<AchievementConfig>("Config/AchievementConfig");
        }

        #region SaveData

        public object GetData()
        {
            return mData;
        }

        public void SetData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                //新建
                mData = new AchievementSaveData();
                mData.SaveData = new List<AchievementData>();
                // A new save holds 8 entries, reached by casting AchievementIndex to int, so an
                // index of 8 or more would fall outside the list.
                for(int i = 0; i< 8; i++)
                {
                    mData.SaveData.Add(new AchievementData());
                }
            }
            else
            {
                mData = JsonUtility.FromJson<AchievementSaveData>(data);
            }
        }

        public void RegisterSaveData()
        {
            SaveGameManager.instance.RegisterMandatoryData("achievement", this);
        }

        #endregion

        public void Init()
        {
            LoadConfig();
            CheckNotification();
        }

        public void AchievementAdd(AchievementIndex index, long num)
        {
            mData.SaveData[(int) index].CurrentPoint += num;
            
            CheckNotification();
        }

        public void AchievementSet(AchievementIndex index, long num)
        {
            // Only raises the stored value: with 50 stored, setting 30 leaves it at 50 and skips
            // the badge refresh.
            if (mData.SaveData[(int) index].CurrentPoint > num)
            {
                return;
            }
            
            mData.SaveData[(int) index].CurrentPoint = num;
            
            CheckNotification();
        }

        public void ClaimReward(AchievementIndex index)
        {
            AchievementData data = mData.SaveData[(int) index];
            AchievementRecord config = AchievementConfig.Record.Find(x => x.Index == index);
            // Once MaxLevel rewards are claimed, further claims do nothing.
            if (data.ClaimedLevel >= config.MaxLevel)
            {
                return;
            }
            
            // The level goes up before the reward is picked, so moving from 0 to 1 grants
            // Reward[0].
            data.ClaimedLevel += 1;
            GameData.instance.ClaimReward(config.Reward[data.ClaimedLevel -1 ]);
            
            CheckNotification();
        }

        public AchievementData GetAchievementData(AchievementIndex index)
        {
            return mData.SaveData[(int) index];
        }

        public void CheckNotification()
        {
            bool noti = false;
            for (int i = 0; i < AchievementConfig.Record.Count; i++)
            {
                AchievementRecord record = AchievementConfig.Record[i];
                AchievementData data = AchievementManager.instance.GetAchievementData(record.Index);
                
                int claim_level = data.ClaimedLevel;
                // Checks requirements from the first unclaimed level upward and stops at the first
                // one not met. With ClaimedLevel 1, Requirement [10,50,100] and 60 points, level 2
                // passes and level 3 fails, so claim_level becomes 2.
                for (int j = data.ClaimedLevel; j < record.MaxLevel; j++)
                {
                    if (data.CurrentPoint >= record.Requirement[j])
                    {
                        claim_level = j + 1;
                    }
                    else
                    {
                        break;
                    }
                }

                // One claimable achievement is enough to show the badge, so the scan ends there.
                if (claim_level > data.ClaimedLevel)
                {
                    noti = true;
                    break;
                }
            }

            // The badge is activated only if it is hidden, and it is hidden whenever nothing can
            // be claimed.
            if (noti && !SingletonUI<MainMenu>.instance.AchievementNoti.gameObject.activeSelf)
            {
                SingletonUI<MainMenu>.instance.AchievementNoti.gameObject.SetActive(true);
            }
            else if(!noti)
            {
                SingletonUI<MainMenu>.instance.AchievementNoti.gameObject.SetActive(false);
            }
        }
    }
}

/*
 * Hands out a fixed sequence of daily rewards, one per UTC day, until the configured list runs
 * out. ClaimedDay counts the claims made and indexes the next reward, and LastClaimedDate holds
 * the UTC day of year of the last claim. Init loads the config and may push the reward popup, so
 * SetData must run first.
 */
using System;
using UnityEngine;

namespace DunkMaster
{
    public class DailyRewardManager : AFramework.SingletonMono<DailyRewardManager>, AFramework.ISaveData
    {
        public class DailyRewardSaveData
        {
            public int SAVE_VERSION = 1;
            public int ClaimedDay;
            public int LastClaimedDate;
        }

        private DailyRewardSaveData mData;

        public DailyRewardConfig Config;

        public object GetData()
        {
            return mData;
        }

        public void RegisterSaveData()
        {
            AFramework.Singleton<AFramework.SaveGameManager>.instance.RegisterMandatoryData("dailyreward", this);
        }

        public void SetData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                mData = new DailyRewardSaveData();
                // -1 marks a save that has never been through Init.
                mData.LastClaimedDate = -1;
            }
            else
            {
                mData = JsonUtility.FromJson<DailyRewardSaveData>(data);
            }
        }

        public void Init()
        {
            Config = Resources.Load<DailyRewardConfig>("Config/DailyRewardConfig");
            if (mData.ClaimedDay >= Config.Record.Count)
            {
                return;
            }

            // On a first run the last claim is set to yesterday (day 366 when today is day 1). A
            // reward is then claimable at once, but no popup is pushed on this run.
            if (mData.LastClaimedDate == -1)
            {
                mData.LastClaimedDate = DateTime.UtcNow.DayOfYear > 1 ? DateTime.UtcNow.DayOfYear - 1 : 366;
            }
            else if (AFramework.Singleton<GameData>.instance.GetPrestigeCounter() > 0 ||
                     AFramework.SingletonMono<LevelManager>.instance.GetCurrentLv() > 1)
            {
                // The popup waits until the player has prestiged or passed level 1, and appears
                // only if today differs from the last claim day.
                if (DateTime.UtcNow.DayOfYear != mData.LastClaimedDate)
                {
                    AFramework.SingletonMono<PopupManager>.instance
                        .Push("PopupDailyReward", null);
                }
            }
            
        }

        public bool CanClaimReward()
        {
            if (mData.ClaimedDay >= Config.Record.Count)
            {
                return false;
            }
            return DateTime.UtcNow.DayOfYear != mData.LastClaimedDate;
        }

        public void ClaimReward()
        {
            if (mData.ClaimedDay >= Config.Record.Count)
            {
                return;
            }
            // Grants the reward at ClaimedDay, then stamps today and moves on, so CanClaimReward
            // stays false until the UTC day changes.
            AFramework.Singleton<GameData>.instance.ClaimReward(Config.Record[mData.ClaimedDay].Reward);
            mData.LastClaimedDate = DateTime.UtcNow.DayOfYear;
            ++mData.ClaimedDay;
        }

        public DailyRewardConfigData GetTodayReward()
        {
            return Config.Record[mData.ClaimedDay];
        }

        public int GetClaimedDay()
        {
            return mData.ClaimedDay;
        }
        
    }

}

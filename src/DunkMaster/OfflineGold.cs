/*
 * Grants gold for the time the app spent out of focus. OnApplicationFocus stamps the UTC time when
 * focus is lost, and the stamp is kept as optional save data. Init and CheckOfflineGold start a
 * coroutine that waits, measures the minutes since the stamp and pushes an offline gold popup. The
 * amount comes from LevelManager's current level config, so LevelManager must be initialized
 * first.
 */
using AFramework;
using System;
using System.Collections;
using UnityEngine;

namespace DunkMaster
{
    public class OfflineGold : AFramework.SingletonMono<OfflineGold>, ISaveData
    {
        public event CustomDelegate.void_None OnHasOfflineGold;
        public BigInteger OfflineGoldValue { get; set; }

        [System.Serializable]
        public class OfflineGoldSaveData
        {
            public string OfflineGoldDate;
        }

        bool mInited;
        OfflineGoldSaveData mData;

        public void Init()
        {
            mInited = true;
            CheckOfflineGold();
        }

        public void CheckOfflineGold()
        {
            // Stopping earlier coroutines keeps repeated calls from running two checks at once.
            StopAllCoroutines();
            StartCoroutine(CRCheckOfflineGold());
        }

        IEnumerator CRCheckOfflineGold()
        {
            yield return new WaitForSeconds(2.0f);
            if (string.IsNullOrEmpty(mData.OfflineGoldDate))
            {
                yield break;
            }

            // wait to complete the tutorial first
            if (!TutorialManager.instance.IsCompleteTutorial((int)TutorialType.OpenChestTutorial2))
            {
                yield break;
            }

            yield return new WaitUntil(() => !TutorialManager.instance.OnTutorial);
            
            DateTime offlineDate = DateTime.Parse(mData.OfflineGoldDate);
            // Whole minutes away: 359 seconds gives 5, while 179 seconds gives 2, which is below
            // the threshold of 3, so nothing is granted.
            int diffTime = (int)(DateTime.UtcNow - offlineDate).TotalSeconds;
            diffTime /= 60;
            if (diffTime >= 3)
            {
                // Any positive claim is raised to at least 50 gold, and the timestamp is reset
                // only after the popup is pushed.
                OfflineGoldValue = GetOfflineGoldNumber(diffTime);
                if (OfflineGoldValue < 50)
                {
                    OfflineGoldValue = 50;
                }
                if (OfflineGoldValue > 0)
                {
                    yield return new WaitUntil(() => !PopupManager.instance.IsShow());
                    PopupManager.instance.Push("PopupOfflineGold", new BigInteger(OfflineGoldValue));
                    // Resetting the stamp after the popup keeps the same time away from paying
                    // twice.
                    mData.OfflineGoldDate = DateTime.UtcNow.ToString();
                    OfflineGoldValue = 0;
                }
                else
                {
                    OnHasOfflineGold.Invoke();
                }
            }
        }

        /// <summary>
        /// Computes minutes times the enemy reward, divided by the level, times 1 plus the offline
        /// bonus, capped at ten enemy rewards. Example: 30 minutes, reward 100, level 5, no bonus
        /// gives 600, under the cap of 1000. With 120 minutes, the result of 2400 is capped to
        /// 1000.
        /// </summary>
        public static BigInteger GetOfflineGoldNumber(int minutes)
        {
            BigInteger result = (minutes) *
                                SingletonMono<LevelManager>.instance.GetCurrentLevelConfig().EnemyReward /
                                SingletonMono<LevelManager>.instance.GetCurrentLv()
                                  * (BigInteger)(1 + Singleton<ArtifactManager>.instance.mBonus[(int)ArtifactBonusType.OfflineGoldBonus]);
            if (result > 10 * SingletonMono<LevelManager>.instance.GetCurrentLevelConfig().EnemyReward)
            {
                result = 10 * SingletonMono<LevelManager>.instance.GetCurrentLevelConfig().EnemyReward;
            }
            return result;
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            // The time is stamped only after Init, and only when focus is lost.
            if (!focusStatus && mInited)
            {                
                mData.OfflineGoldDate = DateTime.UtcNow.ToString();                
            }
        }

        #region Save & Load
        public object GetData()
        {
            return mData;
        }

        public void SetData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                mData = new OfflineGoldSaveData();
                // On a fresh save the stamp starts at load time, so the first check measures from
                // then.
                mData.OfflineGoldDate = DateTime.UtcNow.ToString();
            }
            else
            {
                mData = JsonUtility.FromJson<OfflineGoldSaveData>(data);
            }

        }

        public void RegisterSaveData()
        {
            // Registered as optional data under the key "offlinegold".
            AFramework.Singleton<AFramework.SaveGameManager>.instance.RegisterOptionalData("offlinegold", this);
        }
        #endregion
    }
}

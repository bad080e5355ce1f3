/*
 * Holds the player's saved progress, registered with the save system under "gamedata" as mandatory
 * data: three BigInteger currencies, play time, prestige count, settings and per-type state for
 * permanent boosters. SetData must run before most accessors, which read mData directly; the
 * booster queries other than BuyForeverBooster and AddTryForeverBoosterTime check for a null save.
 * Currency changes raise the matching change event, and the Use methods refuse and return false
 * rather than go below zero. Rewards become diamonds or repeated BoosterManager purchases.
 */
using System;
using AFramework;
using UnityEngine;

namespace DunkMaster
{
    public class GameData : Singleton<GameData>, ISaveData
    {
        public static int sBuyMoneyPrice = 50;
        public static int sBuyBoosterChestPrice = 10;
        public static int sBuyForeverBoosterPrice = 1000;

        /// <summary>
        /// Serialized with JsonUtility; a new save starts with 10 gold, 10 diamonds and no medals.
        /// </summary>
        public class GameDataSave
        {
            public int SAVE_VERSION = 1;
            public BigInteger SoftCurrency = 10;
            public BigInteger HardCurrency = 10;
            public BigInteger ArtifactCurrency = 0;
            public double TotalPlayTime;
            public bool IsEnableVibrate = true;
            public int PrestigeCounter;
            public bool Rated;
            public bool[] ForeverBooster = new bool[(int)ForeverBoosterType.NUM];
            public float[] TryForeverBoosterTime = new float[(int)ForeverBoosterType.NUM];
            /// <summary>
            /// Four entries, one per booster type, all starting with their free try available.
            /// </summary>
            public bool[] FreeForeverBooster = new bool[] { true, true, true, true };
        }

        public Action EventOnPlaytimeUpdated;

        public Action EventOnDiamondChange;
        public Action EventOnGoldChange;
        public Action EventOnArtifactCurrencyChange;

        private GameDataSave mData;

        public object GetData()
        {
            return mData;
        }

        public void RegisterSaveData()
        {
            Singleton<SaveGameManager>.instance.RegisterMandatoryData("gamedata", this);
        }

        public void SetData(string data)
        {
            // Empty or missing save text starts a fresh game with the field defaults.
            if (string.IsNullOrEmpty(data))
            {
                mData = new GameDataSave();
            }
            else
            {
                mData = JsonUtility.FromJson<GameDataSave>(data);
                // Saves from before a booster type existed have shorter arrays: the new entries
                // get no trial time and their free try.
                int savedFreeTry = mData.FreeForeverBooster.Length;
                if (mData.TryForeverBoosterTime.Length < (int)ForeverBoosterType.NUM)
                {
                    Array.Resize(ref mData.TryForeverBoosterTime, (int)ForeverBoosterType.NUM);
                }
                if (savedFreeTry < (int)ForeverBoosterType.NUM)
                {
                    Array.Resize(ref mData.FreeForeverBooster, (int)ForeverBoosterType.NUM);
                    for (int i = savedFreeTry; i < mData.FreeForeverBooster.Length; ++i)
                    {
                        mData.FreeForeverBooster[i] = true;
                    }
                }
            }
        }

        public double TotalPlaytime
        {
            get
            {
                return mData.TotalPlayTime;
            }
            set
            {
                mData.TotalPlayTime = value;
                if (EventOnPlaytimeUpdated != null)
                {
                    EventOnPlaytimeUpdated();
                }
            }
        }

        /// <summary>
        /// Each booster unit is a separate BuyBooster call tagged as an event gain, so Amount 3
        /// gives three calls. Booster_2Hand maps to Autotap and Booster_FireBall to x2Score; reward
        /// types not listed here are ignored.
        /// </summary>
        public void ClaimReward(GameReward reward)
        {
            switch (reward.Type)
            {
                case RewardType.Diamond:
                    AddDiamond(reward.Amount);
                    break;
                case RewardType.Booster_2Hand:
                    for (int i = 0; i < reward.Amount; ++i)
                    {
                        SingletonMono<BoosterManager>.instance.BuyBooster(ActionBoosterType.Autotap, ItemGainReason.Event);
                    }
                    break;
                case RewardType.Booster_FireBall:
                    for (int i = 0; i < reward.Amount; ++i)
                    {
                        SingletonMono<BoosterManager>.instance.BuyBooster(ActionBoosterType.x2Score, ItemGainReason.Event);
                    }
                    break;
                case RewardType.Booster_Rain:
                    for (int i = 0; i < reward.Amount; ++i)
                    {
                        SingletonMono<BoosterManager>.instance.BuyBooster(ActionBoosterType.MoneyRain, ItemGainReason.Event);
                    }
                    break;
                case RewardType.Booster_x2Reward:
                    for (int i = 0; i < reward.Amount; ++i)
                    {
                        SingletonMono<BoosterManager>.instance.BuyBooster(ActionBoosterType.x2Reward, ItemGainReason.Event);
                    }
                    break;

            }
        }

        public bool IsEnableVibrate()
        {
            return mData.IsEnableVibrate;
        }

        public void SetVibrate(bool vibrate)
        {
            mData.IsEnableVibrate = vibrate;
        }

        public BigInteger GetCurrentDiamond()
        {
            return mData.HardCurrency;
        }

        public void AddDiamond(int diamond)
        {
            mData.HardCurrency += diamond;
            if (EventOnDiamondChange != null)
            {
                EventOnDiamondChange();
            }
        }

        public bool UseDiamond(int diamond)
        {
            // When the balance is short, it returns false and leaves the balance and events
            // untouched; spending exactly the balance is allowed and leaves zero.
            if (mData.HardCurrency < diamond)
            {
                return false;
            }
            mData.HardCurrency -= diamond;
            if (EventOnDiamondChange != null)
            {
                EventOnDiamondChange();
            }
            return true;
        }

        public BigInteger GetCurrentGold()
        {
            return mData.SoftCurrency;
        }

        public void AddGold(BigInteger gold)
        {
            mData.SoftCurrency += gold;
            if (EventOnGoldChange != null)
            {
                EventOnGoldChange();
            }

            // The achievement takes a long, so it is updated only while gold stays below
            // long.MaxValue; larger balances leave its last value in place.
            if (mData.SoftCurrency < long.MaxValue)
            {
                Singleton<AchievementManager>.instance.AchievementSet(AchievementIndex.Billionaire, mData.SoftCurrency.ToLong());
            }
        }

        public bool UseGold(BigInteger gold)
        {
            if (mData.SoftCurrency < gold)
            {
                return false;
            }
            mData.SoftCurrency -= gold;
            if (EventOnGoldChange != null)
            {
                EventOnGoldChange();
            }
            return true;
        }

        public BigInteger GetCurrentMedal()
        {
            return mData.ArtifactCurrency;
        }

        public void AddMedal(BigInteger medal)
        {
            mData.ArtifactCurrency += medal;
            if (EventOnArtifactCurrencyChange != null)
            {
                EventOnArtifactCurrencyChange();
            }
        }

        public bool UseMedal(BigInteger medal)
        {
            if (mData.ArtifactCurrency < medal)
            {
                return false;
            }
            mData.ArtifactCurrency -= medal;
            if (EventOnArtifactCurrencyChange != null)
            {
                EventOnArtifactCurrencyChange();
            }
            return true;
        }

        /// <summary>
        /// Prestige wipes gold to zero and adds medals, raising both change events; diamonds and
        /// the other saved fields are kept.
        /// </summary>
        public void Prestige(int medal)
        {
            mData.PrestigeCounter++;
            mData.SoftCurrency = 0;
            mData.ArtifactCurrency += medal;
            if (EventOnGoldChange != null)
            {
                EventOnGoldChange();
            }
            if (EventOnArtifactCurrencyChange != null)
            {
                EventOnArtifactCurrencyChange();
            }
        }

        public int GetPrestigeCounter()
        {
            return mData.PrestigeCounter;
        }

        public bool GetRated()
        {
            return mData.Rated;
        }

        public void SetRated(bool rated)
        {
            mData.Rated = rated;
        }

        public enum ForeverBoosterType
        {
            x2BossTime = 0,
            x2EnemyReward = 1,
            x2Damage = 2,
            VIP = 3,
            NUM = 4,
        }
        /// <summary>
        /// Needs a loaded save and an array long enough for the type, since neither is checked
        /// here.
        /// </summary>
        public void BuyForeverBooster(ForeverBoosterType _type)
        {
            mData.ForeverBooster[(int)_type] = true;
        }

        public bool IsBoughtForeverBooster(ForeverBoosterType _type)
        {
            if (mData == null)
                return false;
            // ForeverBooster is not extended on load, so it grows here on demand and the new
            // entries read false, meaning not bought; e.g. a saved length-3 array queried for VIP
            // (3) becomes length 4.
            if (mData.ForeverBooster.Length - 1 < (int)_type)
                Array.Resize(ref mData.ForeverBooster, (int)_type + 1);
            return mData.ForeverBooster[(int)_type];
        }

        /// <summary>
        /// Gives the same result as IsBoughtForeverBooster.
        /// </summary>
        public bool IsBoughtPermanentBooster(ForeverBoosterType _type)
        {
            if (mData == null)
                return false;
            if (mData.ForeverBooster.Length - 1 < (int)_type)
                Array.Resize(ref mData.ForeverBooster, (int)_type + 1);
            return mData.ForeverBooster[(int)_type];
        }

        /// <summary>
        /// A try remains while its flag is true; UseFreeTry clears the flag, and nothing here sets
        /// it back.
        /// </summary>
        public bool IsFreeTryRemain(ForeverBoosterType _type)
        {
            if (mData == null)
                return false;
            return mData.FreeForeverBooster[(int)_type];
        }
        public void UseFreeTry(ForeverBoosterType _type)
        {
            if (mData == null)
                return;
            mData.FreeForeverBooster[(int)_type] = false;
        }


        public bool IsTryingForeverBooster(ForeverBoosterType _type)
        {
            if (mData == null)
                return false;
            // A trial counts as running while its remaining time is above zero.
            return mData.TryForeverBoosterTime[(int)_type] > 0;
        }

        public void AddTryForeverBoosterTime(ForeverBoosterType _type, float _time)
        {
            // A negative leftover is reset to zero first, so an overrun does not reduce the new
            // time. One fixed step is then subtracted, e.g. adding 300 with a 0.02 fixed step
            // stores 299.98.
            if (mData.TryForeverBoosterTime[(int)_type] < 0)
                mData.TryForeverBoosterTime[(int)_type] = 0;
            mData.TryForeverBoosterTime[(int)_type] += (_time - Time.fixedDeltaTime);
        }

        public bool UpdateTryForeverBooster(ForeverBoosterType _type, float _time)
        {
            // Counts the trial down by _time and returns true whenever time was left before the
            // call. The value may end below zero: 0.5 left minus 1 gives -0.5 and returns true,
            // and the next call returns false.
            if (mData == null || mData.TryForeverBoosterTime[(int)_type] <= 0)
                return false;
            mData.TryForeverBoosterTime[(int)_type] -= _time;
            return true;
        }
        public float GetTryForeverBoosterRemainTime(ForeverBoosterType _type)
        {
            if (mData == null)
                return 0;
            return mData.TryForeverBoosterTime[(int)_type];
        }
    }
}

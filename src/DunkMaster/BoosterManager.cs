/*
 * Stores owned booster items and booster levels for eight types, and runs a countdown timer for
 * each type while a booster is active. Using a booster spends one item and adds its duration to
 * that type's timer, stretched by the artifact booster-time bonus. Timers exist only after Init,
 * so SetData and then Init must come before any timer query. x2Reward items never stay stored:
 * buying one activates it at once, and any left in a save are spent during Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace DunkMaster 
{
    public class BoosterManager : AFramework.SingletonMono<BoosterManager>, AFramework.ISaveData
    {
        /// <summary>
        /// Size of every per-type array and of the timer table; ActionBoosterType values are cast
        /// from 0 up to this count minus one.
        /// </summary>
        private const int BoosterTypeCount = 8;

        [Serializable]
        public class BoosterSaveData
        {
            public bool BoosterUnlocked;
            public int[] BoosterItem;
            public int[] BoosterLevel;

            public BoosterSaveData()
            {
                BoosterItem = new int[BoosterTypeCount];
                BoosterLevel = new int[BoosterTypeCount];
                BoosterUnlocked = false;
            }
        }

        private BoosterSaveData mData;

        public Sprite[] BoosterSprites;

        private bool mInited = false;
        public bool Inited => mInited;
        /// <summary>
        /// Seconds left for each booster type. These are not saved, so timers start at zero on each
        /// launch.
        /// </summary>
        Dictionary<ActionBoosterType, float> mBoosterTime;

        public object GetData()
        {
            return mData;
        }

        public void RegisterSaveData()
        {
            AFramework.Singleton<AFramework.SaveGameManager>.instance.RegisterMandatoryData("booster", this);
        }

        public void SetData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                mData = new BoosterSaveData();
            }
            else
            {
                mData = JsonUtility.FromJson<BoosterSaveData>(data);
                // Saves with shorter arrays are padded so every type has a slot, and the new slots
                // are zero.
                if (mData.BoosterItem.Length < BoosterTypeCount)
                {
                    Array.Resize(ref mData.BoosterItem, BoosterTypeCount);
                }

                if (mData.BoosterLevel.Length < BoosterTypeCount)
                {
                    Array.Resize(ref mData.BoosterLevel, BoosterTypeCount);
                }
                
            }
        }
        
        public void Init()
        {
            mBoosterTime = new Dictionary<ActionBoosterType, float>();
            for (int i = 0; i < BoosterTypeCount; ++i) {
                mBoosterTime[(ActionBoosterType)i] = 0f;
            }
            // Stored x2Reward items are spent at startup, so their time stacks into an active
            // timer. The count is read once, since each use lowers it.
            int storedX2Reward = GetBoosterRemain(ActionBoosterType.x2Reward);
            if (storedX2Reward > 0)
            {
                for (int i = 0; i < storedX2Reward; ++i)
                {
                    UseBooster(ActionBoosterType.x2Reward);
                }
            }
            
            AFramework.SingletonUI<MainMenu>.instance.InitBoosterUI();
            mInited = true;
        }
        
        void Update()
        {
            // Timers freeze while the action is paused or a dunk skill is playing.
            if (!mInited || AFramework.SingletonMono<GameManager>.instance.IsPauseAction || AFramework.SingletonMono<MainCharacter>.instance.OnDunkSkill) {
                return;
            }


            float deltaTime = Time.deltaTime;
            
            for (int i = 0; i < BoosterTypeCount; ++i) {
                // A timer can end slightly below zero. IsBoosterActived only checks for a positive
                // value, and a later UseBooster adds to whatever value is left.
                if (mBoosterTime[(ActionBoosterType)i] > 0)
                {
                    mBoosterTime[(ActionBoosterType)i] -= deltaTime;
                }
            }
        }

        public bool IsBoosterUnlocked()
        {
            return mData.BoosterUnlocked;
        }

        public bool IsBoosterActived(ActionBoosterType _type)
        {
            return mBoosterTime[_type] > 0f;
        }

        public float BoosterRemainTime(ActionBoosterType _type)
        {
            return mBoosterTime[_type];
        }
        
        public float BoosterModifier(ActionBoosterType _type)
		{
            switch (_type)
            {
                case ActionBoosterType.Autotap:
                    // Autotap grows by 5 per level, so level 2 gives 80; MoneyRain grows by 0.01
                    // per level, so level 3 gives 0.08.
                    return 70 + 5*mData.BoosterLevel[(int)_type];
                case ActionBoosterType.MoneyRain:
                    return 0.05f +  0.01f*mData.BoosterLevel[(int)_type];
                case ActionBoosterType.x2Reward:
                    return 2;
                default:
                    return 1f;
            }
		}

        public int GetBoosterRemain(ActionBoosterType _type)
        {
            return mData.BoosterItem[(int)_type];
        }

        public bool BuyBooster(ActionBoosterType _type, ItemGainReason _reason = ItemGainReason.Buy)
		{
			// Any purchase marks boosters as unlocked for good, and the method always returns
			// true.
			mData.BoosterItem[(int)_type]++;
            mData.BoosterUnlocked = true;
            if (_type == ActionBoosterType.x2Reward)
            {
                UseBooster(_type);
            }
            return true;
        }

        public bool UseBooster(ActionBoosterType _type)
        {
            // Without a stored item nothing changes and the method returns false. Durations stack:
            // using two x2Reward items with no artifact bonus gives 240 s.
            if (mData.BoosterItem[(int)_type] > 0)
            {
                mData.BoosterItem[(int) _type]--;
                mBoosterTime[_type] += GetBoosterTimeAdded(_type);
                return true;
            }
            return false;
        }

        public float GetBoosterTimeAdded(ActionBoosterType _type)
        {
            // Every type other than x2Reward gets 20 s.
            float _add = 20;
            switch (_type)
            {
                case ActionBoosterType.Autotap:
                    _add = 20;
                    break;
                case ActionBoosterType.x2Reward:
                    _add = 120;
                    break;
            }

            // The booster-time artifact bonus extends the duration: a bonus of 0.5 turns 120 s into
            // 180 s.
            _add *= (1 + AFramework.Singleton<ArtifactManager>.instance.mBonus[(int)ArtifactBonusType.BoosterTimeBonus]);
            return _add;
        }

        public int GetBoosterLv(ActionBoosterType _type)
        {
            return mData.BoosterLevel[(int)_type];
        }
    }

}

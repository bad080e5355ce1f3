/*
 * Tracks which main-character balls are unlocked and their upgrade levels, and keeps each config
 * record's runtime damage and next-upgrade price in step with those levels. The length of the
 * saved level list is the number of unlocked balls, and SetData makes sure ball 0 exists at level
 * 1. Init must follow SetData: it loads the config, fills every record from the saved levels and
 * hands the first round-robin ball to the main character. UpgradeBall and Prestige change levels
 * and recompute records. Update starts the ball-upgrade tutorial once gold covers the first
 * purchase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AFramework;
using B83.ExpressionParserBigInteger;

namespace DunkMaster 
{
    public class BallSkinManager : SingletonMono<BallSkinManager>, AFramework.ISaveData
    {
        public class BallSkinSaveData
        {
            [Serializable]
            public class BallUnlockProgressDic : com.spacepuppy.Collections.SerializableDictionaryBase<int, long>
            { }
            public int SAVE_VERSION = 1;

            /// <summary>
            /// Level per unlocked ball, indexed by ball id. The count doubles as the unlocked count
            /// used for round-robin and random picks.
            /// </summary>
            public List<int> McBallUpgradeLevel;
        }

        private BallSkinSaveData mData;

        public Action EventOnBallUpdated;

        public Sprite[] McBallSprites;
        public Sprite[] PetBallSprites;

        private bool mInited = false;

        private BallSkinConfig McBallConfig;

        private int mCurrentBallIndex = 0;

        public object GetData()
        {
            return mData;
        }

        public void RegisterSaveData()
        {
            Singleton<SaveGameManager>.instance.RegisterMandatoryData("ballskin", this);
        }

        public void SetData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                mData = new BallSkinSaveData();
            }
            else
            {
                mData = JsonUtility.FromJson<BallSkinSaveData>(data);
            }

            // Covers both a fresh save and JSON that lacks this field: ball 0 starts unlocked at
            // level 1.
            if (mData.McBallUpgradeLevel == null)
            {
                mData.McBallUpgradeLevel = new List<int>();
                mData.McBallUpgradeLevel.Add(1);
            }
        }
        
        public BallSkinConfig GetMcBallConfig()
        {
            return McBallConfig;
        }

        public int GetUnlockNum()
        {
            return mData.McBallUpgradeLevel.Count;
        }
        
        public int GetMaxBall()
        {
            return McBallConfig.Record.Count;
        }
        
        /// <summary>
        /// Round-robin over unlocked balls. The first call after Init returns
        /// ball 1 if it is unlocked, otherwise ball 0.
        /// </summary>
        public BallSkinData GetNextMcBall()
        {
            mCurrentBallIndex++;
            mCurrentBallIndex %= mData.McBallUpgradeLevel.Count;
            return McBallConfig.Record[mCurrentBallIndex];
        }
        
        /// <summary>
        /// Locked balls, which lie beyond the end of the list, report level 0.
        /// </summary>
        public int GetBallLevel(int _ballId)
        {
            if (mData.McBallUpgradeLevel.Count <= _ballId)
            {
                return 0;
            }
            return mData.McBallUpgradeLevel[_ballId];
        }

        public BigInteger GetUpgradeScore(int _ballId)
        {
            return McBallConfig.Record[_ballId].UpgradeDamage;
        }
        
        public BigInteger GetBallUpgradePrice(int _ballId)
        {
            return McBallConfig.Record[_ballId].GetPrice();
        }
        
        public Sprite GetMcBallSprite(int id)
        {
            // Ids past the end of the sprite array fall back to the first sprite.
            if (id >= McBallSprites.Length)
            {
                return McBallSprites[0];
            }
            return McBallSprites[id];
        }

        public Sprite GetRandomMcBallSprite()
        {
            // Picks only among unlocked balls, since the upper bound of Range is exclusive for
            // ints.
            int _ballId = UnityEngine.Random.Range(0, mData.McBallUpgradeLevel.Count);
            return McBallSprites[_ballId];
        }
		
        public void UpgradeBall(int _ballId)
        {
            // Only one slot is appended, so unlocking works for the id equal to the current
            // unlocked count. The new slot starts at 0 and is raised to 1 just below.
            if (mData.McBallUpgradeLevel.Count <= _ballId)
            {
                mData.McBallUpgradeLevel.Add(0);
            }
            mData.McBallUpgradeLevel[_ballId] += 1;
            McBallConfig.Record[_ballId].CurrentDamage =
                CalculateBallDamage(_ballId, mData.McBallUpgradeLevel[_ballId]);
            // The price is computed for the following level, so CurrentPrice is the cost of the
            // next upgrade.
            McBallConfig.Record[_ballId].CurrentPrice =
                CalculateBallPrice(_ballId, mData.McBallUpgradeLevel[_ballId] + 1);
            // The achievement receives the number of unlocked balls, not a level.
            Singleton<AchievementManager>.instance.AchievementSet(AchievementIndex.BallMaster, mData.McBallUpgradeLevel.Count);
            if (EventOnBallUpdated != null)
            {
                EventOnBallUpdated();
            }
        }

        public Sprite GetCurrentPetBallSprite()
        {
            return PetBallSprites[0];
        }

		public void Init()
		{
            McBallConfig =  Resources.Load<BallSkinConfig>("Config/BallSkinConfig");
            // After the Resources asset loads, LoadOffline is given a CSV path under the save
            // folder.
            McBallConfig.LoadOffline(Utility.GetSavePath()+"/OfflineConfig/BallConfig.csv");
            for (int i = 0; i < McBallConfig.Record.Count; ++i) {
                BallSkinData data = McBallConfig.Record[i];
                data.BallIndex = i;
                // Locked balls get level 0, which yields base damage and the level-1 price.
                int _ballLevel = GetBallLevel(i);
                data.CurrentDamage = CalculateBallDamage(i, _ballLevel);
                data.CurrentPrice = CalculateBallPrice(i, _ballLevel + 1);
            }
            SingletonMono<MainCharacter>.instance.ChageBallData(GetNextMcBall());
            
            // The tab UI is built after the records are filled, so it sees computed damage and
            // prices.
            SingletonUI<MainMenu>.instance.BallTab.InitUI();
            mInited = true;
        }

        BigInteger CalculateBallDamage(int ballId, int ballLevel)
        {
            // Levels 0 and 1 both give base damage, and each level above 1 adds UpgradeDamage
            // once: a base of 10 with a step of 3 gives 19 at level 4.
            return McBallConfig.Record[ballId].BaseDamage +
                   Mathf.Max(0,ballLevel - 1) * McBallConfig.Record[ballId].UpgradeDamage;
        }

        BigInteger CalculateBallPrice(int ballId, int ballLevel)
        {
            // A new parser on each call evaluates the record's cost formula, with BaseCost and
            // Level bound as constants for this ball and the given level.
            ExpressionParser Parser = new ExpressionParser();
            Parser.AddConst("BaseCost", () => { return McBallConfig.Record[ballId].BaseCost; });
            Parser.AddConst("Level", () => { return new BigInteger(ballLevel); });
            
            return Parser.EvaluateExpression(McBallConfig.Record[ballId].UpgradeCostFormular).Value;
        }

        public int GetTotalLv()
        {
            int _count = 0;
            for (int i = 0; i < mData.McBallUpgradeLevel.Count; ++i)
            {
                _count += mData.McBallUpgradeLevel[i];
            }

            return _count;
        }

        public void Prestige()
        {
            // Prestige resets to the same state as a fresh save, then recomputes every record so
            // locked balls go back to base values.
            mData.McBallUpgradeLevel = new List<int>();
            mData.McBallUpgradeLevel.Add(1);
            for (int i = 0; i < McBallConfig.Record.Count; ++i)
            {
                BallSkinData data = McBallConfig.Record[i];
                data.BallIndex = i;
                int _ballLevel = GetBallLevel(i);
                data.CurrentDamage = CalculateBallDamage(i, _ballLevel);
                data.CurrentPrice = CalculateBallPrice(i, _ballLevel + 1);
            }
            SingletonUI<MainMenu>.instance.BallTab.UpdateUI();
        }

        private void Update()
        {
            // Starts the ball upgrade tutorial once gold can pay the first ball's price, as long
            // as no tutorial is running.
            if (!TutorialManager.instance.OnTutorial && !TutorialManager.instance.IsCompleteTutorial((int)TutorialType.UpgradeBall) && Singleton<GameData>.instance.GetCurrentGold() >= McBallConfig.Record[0].GetPrice())
            {
                SingletonMono<TutorialManager>.instance.TriggerTutorial((int)TutorialType.UpgradeBall);
            }
        }
    }
}

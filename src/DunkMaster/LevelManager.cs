/*
 * Runs the level and wave loop of the basket game. Init loads the level configs and the map. After
 * that, each Update tints the map toward a brightness set by rage. Whenever no enemy is alive,
 * Update saves, spawns the next enemy or boss, fires pending tutorials and popups, and refreshes
 * the level bar. OnEnemyDead pays out gold and advances the wave, and a boss kill calls LevelUp,
 * which switches to the next level config and map. Prestige, ChangeLevel, OnEnterBoss and
 * OnExitBoss empty the enemy list so the next Update spawns a fresh enemy. SetData must run before
 * Init, because Init indexes configs by the saved level.
 */
using AFramework;
using Fabric.Answers;
using Facebook.Unity;
using UnityEngine;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Debug = UnityEngine.Debug;

namespace DunkMaster
{
    /// <summary>
    /// Only Update adds to mEnemyList, and only when it is empty, so the list holds at most one
    /// enemy at a time.
    /// </summary>
    public class LevelManager : SingletonMono<LevelManager>, ISaveData
    {
        /// <summary>
        /// Stage state that GetData hands to the save manager and SetData rebuilds from JSON; the
        /// defaults here are used when no saved text exists.
        /// </summary>
        private class StageSaveData
        {
            public int SAVE_VERSION = 1;
            /// <summary>
            /// CurrentLevel is 1-based: Config.Levels is indexed with CurrentLevel - 1, so level 1
            /// reads Levels[0].
            /// </summary>
            public int CurrentLevel = 1;
            /// <summary>
            /// CurrentWave counts normal kills in the level, from 0 up to WavePerLevel; once it
            /// equals WavePerLevel, the next spawn is the boss unless mRandomWave is set.
            /// </summary>
            public int CurrentWave = 0;
            public int HighestLevel = 1;
        }

        /// <summary>
        /// Either 1 or -1; each new enemy receives it in Init, so flipping it only affects enemies
        /// spawned afterwards.
        /// </summary>
        int mDirection = 1;
        public System.Action EventOnDirectionChange;
        List<EnemyLogic> mEnemyList = new List<EnemyLogic>();
        /// <summary>
        /// Also used as the number of enemy prefab variants, as the coin count of the reward effect
        /// and as the level needed for the chest tutorial.
        /// </summary>
        public const int WavePerLevel = 10;
        bool mInited = false;
        BasketConfig Config;
        StageSaveData mData;
        /// <summary>
        /// Brightness multiplier for the map sprites: 1 is full white and lower values darken;
        /// Update eases the current value toward the target.
        /// </summary>
        float mMapColorTarget = 1.0f;
        float mCurrentMapColor = 1.0f;
        bool mForceEndWave = false;
        /// <summary>
        /// Set when the boss wave is reached but no boss fight is running; normal enemies then
        /// spawn without advancing the wave.
        /// </summary>
        bool mRandomWave = false;        

        /// <summary>
        /// Seconds since the last spawn; added to TotalPlaytime and reset each time a new enemy
        /// spawns.
        /// </summary>
        float mCurrentRoundTime = 0;

        GameObject mMap;
        SpriteRenderer[] mMapSprites;
        Vector3 mGroundPosition;
        /// <summary>
        /// Cloth of the current enemy; it is wired to the ball colliders on spawn, and its position
        /// places the reward effects on a kill.
        /// </summary>
        Cloth mCurrentCloth;

        public Cloth GetCurrentCloth()
        {
            return mCurrentCloth;
        }

        LevelConfig CurrentLevelConfig;
        public LevelConfig GetCurrentLevelConfig()
        {
            return CurrentLevelConfig;
        }

        public int CurrentDirection
        {
            get { return mDirection; }
        }

        public void ChangeDirection()
        {            
            mDirection *= -1;
        }

        public Vector3 GroundPosition
        {
            get { return mGroundPosition; }
        }

        public int GetCurrentLv()
        {
            return mData.CurrentLevel;
        }

        /// <summary>
        /// Needs mData from SetData, because it indexes Levels by the saved level. mInited stays
        /// false until the end, which keeps Update idle until the map and config exist.
        /// </summary>
        public void Init()
        {
            Config = Resources.Load<BasketConfig>("Config/BasketConfig");
            // The offline CSV is read after the asset loads, so its level values are in place
            // before the level config is picked below.
            Config.LoadOffline(Utility.GetSavePath() + "/OfflineConfig/LevelConfig.csv");
            CurrentLevelConfig = Config.Levels[mData.CurrentLevel - 1];
            mDirection = 1;
            // Builds the map and caches mMapSprites, which Update reads every frame.
            OnMapChange();
            // With an empty enemy list, this only sets the boss buttons: a saved wave of
            // WavePerLevel turns on mRandomWave and shows Enter Boss.
            OnExitBoss();
            SingletonMono<GameManager>.instance.EventOnRageChanged += OnRageChange;
            mInited = true;
        }

        public void SetMapColorTarget(float c)
        {
            mMapColorTarget = c;
        }

        public float GetMapColorTarget()
        {
            return mMapColorTarget;
        }

        /// <summary>
        /// Maps the rage tier to a brightness target: None is 1.0 and Ultra darkens to 0.7. While
        /// the dunk skill runs, the target is left unchanged.
        /// </summary>
        void OnRageChange(RageType _rage)
        {
            if (SingletonMono<MainCharacter>.instance.OnDunkSkill)
            {
                return;
            }
            switch (_rage)
            {
                case RageType.None:
                    mMapColorTarget = 1.0f;
                    break;
                    
                case RageType.Low:
                    mMapColorTarget = 0.9f;
                    break;
                case RageType.Medium:
                    mMapColorTarget = 0.85f;
                    break;
                case RageType.High:
                    mMapColorTarget = 0.80f;
                    break;
                case RageType.Ultra:
                    mMapColorTarget = 0.70f;
                    break;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!mInited)
            {
                return;
            }
            
            mCurrentRoundTime += Time.deltaTime;
            // Lerp with a factor of deltaTime * 4 closes that share of the remaining gap each
            // frame: at 60 fps, going from 1.0 toward 0.7, the first step reaches about 0.98. Once
            // the two values are approximately equal, the sprites are no longer rewritten.
            if (!Mathf.Approximately(mCurrentMapColor, mMapColorTarget))
            {
                mCurrentMapColor = Mathf.Lerp(mCurrentMapColor, mMapColorTarget, Time.deltaTime * 4);
                // Scaling white darkens red, green and blue alike; alpha is put back to 1 so the
                // sprites stay opaque.
                Color color = Color.white;
                color *= mCurrentMapColor;
                color.a = 1;
                for (int i = 0; i < mMapSprites.Length; i++)
                {
                    mMapSprites[i].color = color;
                }
            }
            // The enemy added at the end of this block keeps the list non-empty, so this block
            // runs once per spawn, not once per frame.
            if (mEnemyList.Count <= 0)
            {
                if (mForceEndWave)
                {
                    mForceEndWave = false;
                }
                // Saving happens before the spawn, so the stored wave and level already include
                // the kill that emptied the list.
                Singleton<SaveGameManager>.instance.Save(true, true);
                 EnemyLogic enemy;
                Transform tran = SingletonMono<GameManager>.instance.OptionalActionObject.transform;
                // Example: the 10th kill raises CurrentWave to 10, and the next frame spawns the
                // boss. In random mode, the same wave spawns normal enemies instead.
                if (!mRandomWave&&mData.CurrentWave == WavePerLevel)
                {
                    // The free booster popup is offered before the boss from level 2 on.
                    if (GetCurrentLv() >= 2)
                    {
                        SingletonMono<PopupManager>.instance.Push("PopupFreeBooster");
                    }
                    enemy = Instantiate(Resources.Load<EnemyLogic>("Prefabs/Basket/BossCharacter"), tran);
                    enemy.Init(mDirection, CurrentLevelConfig.BossHP, CurrentLevelConfig.BossReward, true);
                    // During the boss fight, the timer and Exit Boss are shown and Enter Boss is
                    // hidden.
                    SingletonUI<ActionMenu>.instance.BossTimerInfo.gameObject.SetActive(true);
                    SingletonUI<ActionMenu>.instance.EnterBoss.gameObject.SetActive(false);
                    SingletonUI<ActionMenu>.instance.ExitBoss.gameObject.SetActive(true);
                }
                else
                {
                    // The integer Random.Range excludes its upper bound, so one of
                    // EnemyCharacter_0 to EnemyCharacter_9 is loaded.
                    enemy = Instantiate(Resources.Load<EnemyLogic>(string.Format("Prefabs/Basket/EnemyCharacter_{0}", Random.Range(0, LevelManager.WavePerLevel))), tran);
                    enemy.Init(mDirection, CurrentLevelConfig.EnemyHP, CurrentLevelConfig.EnemyReward, false);
                }

                // The shoot tutorial is offered on a spawn whenever it is incomplete and no
                // tutorial is running; its action forces a shot.
                if (!SingletonMono<TutorialManager>.instance.OnTutorial
                    && !SingletonMono<TutorialManager>.instance.IsCompleteTutorial((int)TutorialType.ShootTutorial))
                {
                    var TutorialAction = new System.Action[] { () =>
                    {
                        SingletonMono<MainCharacter>.instance.ForceShootTutorial();
                    } };
                    SingletonMono<TutorialManager>.instance.TriggerTutorial((int)TutorialType.ShootTutorial, null, null, TutorialAction);
                }

                if (!SingletonMono<TutorialManager>.instance.OnTutorial
                    && SingletonMono<TutorialManager>.instance.IsCompleteTutorial((int)TutorialType.SwipeTutorial)
                    && !SingletonMono<TutorialManager>.instance.IsCompleteTutorial((int)TutorialType.ShootBooster))
                {
                    SingletonMono<TutorialManager>.instance.TriggerTutorial((int)TutorialType.ShootBooster);
                }

                // The chest tutorial needs level 10 or higher, which is WavePerLevel used as a
                // level, and no popup on screen; when it ends, no menu tab stays selected.
                if (!SingletonMono<TutorialManager>.instance.OnTutorial
                    && !SingletonMono<TutorialManager>.instance.IsCompleteTutorial((int)TutorialType.OpenChestTutorial)
                    && !SingletonMono<PopupManager>.instance.IsShow()
                    && GetCurrentLv() >= WavePerLevel)
                {
                    SingletonMono<TutorialManager>.instance.TriggerTutorial((int)TutorialType.OpenChestTutorial, ()=>
                    {
                        SingletonUI<MainMenu>.instance.SelectTab(MainMenu.TabIndex.None);
                    });
                }

                // The second chest tutorial needs ShootBooster done, level 2 or higher and wave 3
                // or higher.
                if (!SingletonMono<TutorialManager>.instance.OnTutorial
                    && SingletonMono<TutorialManager>.instance.IsCompleteTutorial((int)TutorialType.ShootBooster)
                    && !SingletonMono<TutorialManager>.instance.IsCompleteTutorial((int)TutorialType.OpenChestTutorial2)
                    && mData.CurrentLevel >= 2
                    && mData.CurrentWave >= 3)
                {
                    SingletonMono<TutorialManager>.instance.TriggerTutorial((int)TutorialType.OpenChestTutorial2, ()=>
                    {
                        SingletonUI<MainMenu>.instance.SelectTab(MainMenu.TabIndex.None);
                    });
                }

                // The daily reward popup is pushed on spawns during level 2 only, while a reward
                // can be claimed.
                if (!SingletonMono<TutorialManager>.instance.OnTutorial
                    && !SingletonMono<PopupManager>.instance.IsShow()
                    &&  mData.CurrentLevel == 2
                    && SingletonMono<DailyRewardManager>.instance.CanClaimReward())
                {
                    SingletonMono<PopupManager>.instance.Push("PopupDailyReward");
                }
                
                // Gives the new enemy's cloth one sphere collider pair per cached ball collider,
                // so the balls deform it. The enemy prefab needs a Cloth in its children.
                mCurrentCloth = enemy.GetComponentInChildren<Cloth>();
                ClothSphereColliderPair[] clothCollider = new ClothSphereColliderPair[Ball.sClothColliderCache.Length];
                int ci = 0;
                for (int i = 0; i < Ball.sClothColliderCache.Length; i++)
                {
                    clothCollider[ci] = new ClothSphereColliderPair(Ball.sClothColliderCache[i]);
                    ci++;
                }
                mCurrentCloth.sphereColliders = clothCollider;
                mEnemyList.Add(enemy);

                SingletonUI<ActionMenu>.instance.LevelProgressText.text = "Lv " + mData.CurrentLevel.ToString();
                // In random mode the wave stays at WavePerLevel, so the bar is simply shown full.
                if (mRandomWave)
                {
                    SingletonUI<ActionMenu>.instance.LevelProgressImage.fillAmount = 1;
                }
                else
                {
                    // The bar fills by wave: wave 3 gives 0.3 and wave 10 gives 1.0.
                    SingletonUI<ActionMenu>.instance.LevelProgressImage.fillAmount = (mData.CurrentWave == 0)? 0 : (mData.CurrentWave / (float)WavePerLevel);

                    // A wave of 0 means the first spawn of a level, so the new level effect plays.
                    if (mData.CurrentWave == 0)
                    {
                        SingletonUI<ActionMenu>.instance.ShowNewLevelFX();
                    }
                }

                Singleton<GameData>.instance.TotalPlaytime += mCurrentRoundTime;
                mCurrentRoundTime = 0;
            }
        }

        /// <summary>
        /// Destroys the old map, then loads one of six map prefabs cycling with the level: level 1
        /// and level 7 use Map0, level 8 uses Map1. The ground position is taken from the first
        /// Collider2D found in the map.
        /// </summary>
        void OnMapChange()
        {
            if (mMap != null)
            {
                Destroy(mMap);
            }

            mMap = Instantiate(Resources.Load<GameObject>(string.Format("Prefabs/Map/Map{0}",
                                                                  (mData.CurrentLevel - 1) % 6)));
            mGroundPosition = mMap.GetComponentInChildren<Collider2D>().transform.position;
            mMapSprites = mMap.GetComponentsInChildren<SpriteRenderer>();
        }

        /// <summary>
        /// Returns to level 1. Level 0 plus the increment in LevelUp gives 1, and the wave resets
        /// to 0. The live enemy is removed so Update spawns a fresh one.
        /// </summary>
        public void Prestige()
        {
            mRandomWave = false;
            // With CurrentLevel at 0, LevelUp skips the level end log and the reach level popup.
            mData.CurrentLevel = 0;
            LevelUp();
            if (mEnemyList.Count > 0)
            {
                EnemyLogic toRemove = mEnemyList[0];
                mEnemyList.Remove(toRemove);
                Destroy(toRemove.gameObject);
                mForceEndWave = true;
            }

            SingletonUI<ActionMenu>.instance.BossTimerInfo.gameObject.SetActive(false);

            // LevelUp has just set the wave to 0, so this check falls to the else branch and both
            // boss buttons end up hidden.
            if (mData.CurrentWave == WavePerLevel)
            {
                mRandomWave = true;
                SingletonUI<ActionMenu>.instance.EnterBoss.gameObject.SetActive(true);
                SingletonUI<ActionMenu>.instance.ExitBoss.gameObject.SetActive(false);
            }
            else
            {
                SingletonUI<ActionMenu>.instance.EnterBoss.gameObject.SetActive(false);
                SingletonUI<ActionMenu>.instance.ExitBoss.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sets _level - 1 so that LevelUp raises it to _level: ChangeLevel(5) gives level 5 and
        /// Levels[4]. _level must lie between 1 and the number of configs. OnExitBoss then removes
        /// any live enemy, and pushes a boss fail popup if one existed.
        /// </summary>
        public void ChangeLevel(int _level)
        {
            mRandomWave = false;
            mData.CurrentLevel = _level - 1;
            LevelUp();
            OnExitBoss();
        }

        /// <summary>
        /// The wave resets first. The end of the old level is logged before the increment and the
        /// start of the new one after it, so both logs carry the right level number. Then the new
        /// config, boss UI, popups, map and analytics follow.
        /// </summary>
        void LevelUp()
        {
            mData.CurrentWave = 0;
            // A level of 0 only comes from Prestige or ChangeLevel(1), where no level was
            // finished.
            if (mData.CurrentLevel > 0)
            {
                Answers.LogLevelEnd("Level " + mData.CurrentLevel);
            }
            FB.LogAppEvent("game_start", mData.CurrentLevel);
            mData.CurrentLevel++;
            Answers.LogLevelStart("Level " + mData.CurrentLevel);
            CurrentLevelConfig = Config.Levels[mData.CurrentLevel - 1];
            SingletonUI<ActionMenu>.instance.BossTimerInfo.gameObject.SetActive(false);
            SingletonUI<ActionMenu>.instance.EnterBoss.gameObject.SetActive(false);
            SingletonUI<ActionMenu>.instance.ExitBoss.gameObject.SetActive(false);

            // Until the player has rated, the rate popup is pushed on levels 3, 6, 9 and so on.
            if (!Singleton<GameData>.instance.GetRated() && mData.CurrentLevel >= 3 && mData.CurrentLevel % 3 == 0)
            {
                SingletonMono<PopupManager>.instance.Push("PopupRateUs");
            }

            if (mData.CurrentLevel > 1)
            {
                // HighestLevel keeps the highest level reached, also after a Prestige or a
                // ChangeLevel to a lower one.
                mData.HighestLevel = Mathf.Max(mData.HighestLevel, mData.CurrentLevel);
                SingletonMono<PopupManager>.instance.Push("PopupReachLevel", mData.CurrentLevel);
            }
            OnMapChange();
            Singleton<AchievementManager>.instance.AchievementSet(AchievementIndex.ReachLevel, mData.CurrentLevel);
            GameAnalytics.NewDesignEvent("Level UP", mData.CurrentLevel);
            FB.LogAppEvent("game_end", mData.CurrentLevel);
            Firebase.Analytics.FirebaseAnalytics.LogEvent("custom_progress_event", "level", mData.CurrentLevel);
            // Reaching level 2 means level 1 has just been finished.
            if (mData.CurrentLevel == 2)
            {
                GameAnalytics.NewDesignEvent("Finish Level 1", mData.CurrentLevel);
                FB.LogAppEvent("Finish Level 1", mData.CurrentLevel);
                Firebase.Analytics.FirebaseAnalytics.LogEvent("finish_level_1");

            }
        }

        /// <summary>
        /// Removes the normal enemy and leaves random mode; since the wave is still WavePerLevel,
        /// the next Update spawns the boss.
        /// </summary>
        public void OnEnterBoss()
        {
            if (mEnemyList.Count > 0)
            {
                EnemyLogic toRemove = mEnemyList[0];
                mEnemyList.Remove(toRemove);
                Destroy(toRemove.gameObject);
                mForceEndWave = true;
            }
            mRandomWave = false;
        }
            

        /// <summary>
        /// Removes the live enemy, usually the boss. If there was one, a boss fail popup offers a
        /// booster not yet bought. Then the boss buttons are set from the wave.
        /// </summary>
        public void OnExitBoss()
        {
            if (mEnemyList.Count > 0)
            {
                EnemyLogic toRemove = mEnemyList[0];
                mEnemyList.Remove(toRemove);
                Destroy(toRemove.gameObject);
                mForceEndWave = true;
                GameData.ForeverBoosterType[] bossBooster = new GameData.ForeverBoosterType[]
                {
                    GameData.ForeverBoosterType.x2BossTime,
                    GameData.ForeverBoosterType.x2Damage
                };
                // A random starting index picks which booster is checked first, and the modulo
                // wraps around so each is checked once: index 1 checks x2Damage, then x2BossTime.
                // No popup is pushed if both are bought.
                int index = Random.Range(0, bossBooster.Length);
                for (int i = 0; i < bossBooster.Length; i++)
                {
                    GameData.ForeverBoosterType type = bossBooster[(i + index) % bossBooster.Length];
                    if (!Singleton<GameData>.instance.IsBoughtForeverBooster(type))
                    {
                        SingletonMono<PopupManager>.instance.Push("PopupBossFail", type);
                        break;
                    }
                }
            }

            SingletonUI<ActionMenu>.instance.BossTimerInfo.gameObject.SetActive(false);

            // Still at the boss wave after leaving the boss, random mode spawns normal enemies
            // that don't count, and Enter Boss lets the player try again.
            if (mData.CurrentWave == WavePerLevel)
            {
                mRandomWave = true;
                SingletonUI<ActionMenu>.instance.EnterBoss.gameObject.SetActive(true);
                SingletonUI<ActionMenu>.instance.ExitBoss.gameObject.SetActive(false);
            }
            else
            {
                SingletonUI<ActionMenu>.instance.EnterBoss.gameObject.SetActive(false);
                SingletonUI<ActionMenu>.instance.ExitBoss.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Pays the reward, then advances play: a boss kill calls LevelUp and a normal kill counts
        /// a wave.
        /// </summary>
        public void OnEnemyDead(EnemyLogic _enemy)
        {
            if (Singleton<GameData>.instance.IsEnableVibrate())
            {
                Handheld.Vibrate();
            }
            Singleton<AchievementManager>.instance.AchievementAdd(AchievementIndex.DefeatBasket, 1);
            // Gold is the base reward, doubled by the booster, then multiplied by 1 plus the
            // artifact bonus: a bonus of 0.5 gives a multiplier of 1.5.
            BigInteger reward = _enemy.Reward * ((Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.x2EnemyReward))?2:1);
            reward *= 1 + Singleton<ArtifactManager>.instance.mBonus[(int)ArtifactBonusType.BasketGoldBonus];
            // The x2Reward booster multiplies it while active, and a Lucky roll (a percent) doubles it.
            reward *= (BigInteger)(SingletonMono<BoosterManager>.instance.IsBoosterActived(ActionBoosterType.x2Reward) ? SingletonMono<BoosterManager>.instance.BoosterModifier(ActionBoosterType.x2Reward) : 1);
            // Random.Range(0, 100) returns 0 to 99, so a lucky chance of 25 doubles the gold on 25
            // of the 100 values.
            reward *= (Random.Range(0, 100) < SingletonMono<MainCharacter>.instance.GetLuckyChance()) ? 2 : 1;
            Singleton<GameData>.instance.AddGold(reward);
            if (mCurrentCloth != null)
            {
                SingletonUI<MainMenu>.instance.AddRewardEffect(false, mCurrentCloth.transform.position, LevelManager.WavePerLevel);
            }
            // The diamond chance bonus acts as a probability between 0 and 1, compared with a
            // float roll.
            if (Random.Range(0f, 1f) <= Singleton<ArtifactManager>.instance.mBonus[(int)ArtifactBonusType.DiamondBasketChance])
            {
                Singleton<GameData>.instance.AddDiamond(1);
                if (mCurrentCloth != null)
                {
                    SingletonUI<MainMenu>.instance.AddRewardEffect(true, mCurrentCloth.transform.position, 1);
                }
            }
            // The enemy leaves the list before the level or wave changes, so the next Update finds
            // the list empty and spawns again.
            mEnemyList.Remove(_enemy);

            if (_enemy.IsBoss)
            {
                LevelUp();
            }
            else if( !mRandomWave && mData.CurrentWave < LevelManager.WavePerLevel)
            {
                SingletonUI<ActionMenu>.instance.ShowKillFX();
                mData.CurrentWave++;
            }
           
            Destroy(_enemy.gameObject);
        }

        /// <summary>
        /// Returns a random enemy from the list, or null when no enemy is alive.
        /// </summary>
        public EnemyLogic GetTarget()
        {
            if (mEnemyList.Count <= 0)
            {
                return null;
            }
            return mEnemyList[Random.Range(0, mEnemyList.Count)];
        }

        public object GetData()
        {
            return mData;
        }

        public void RegisterSaveData()
        {            
            // Registered as mandatory data under the key "stage".
            Singleton<SaveGameManager>.instance.RegisterMandatoryData("stage", this);
        }

        /// <summary>
        /// Empty or null text gives the defaults of level 1, wave 0 and highest level 1.
        /// </summary>
        public void SetData(string data)
        {                                    
            if (string.IsNullOrEmpty(data))
            {
                mData = new StageSaveData();                
            }
            else
            {
                mData = JsonUtility.FromJson<StageSaveData>(data);
            }
        }
    }    
}

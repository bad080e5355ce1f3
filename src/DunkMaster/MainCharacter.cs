/*
 * Drives the player character: four upgradeable stats (crit, accuracy, lucky, speed) keep their
 * levels in a saved MCSaveData, and Init rebuilds their working values and diamond prices from an
 * MCConfig asset. Spine animation callbacks wired in Start form the action loop. Complete picks
 * the next animation, Start switches dunk-mode visuals, and the "Shoot"/"Dunk" keyframe events
 * spawn balls that carry a GetDamage roll or finish a waiting enemy. Update forces the finishing
 * dunk and runs the money rain booster. SetData must run before Init, Start before any tap or
 * forced animation, and ChageBallData before the first damage roll.
 */
using UnityEngine;
using AFramework;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using DG.Tweening;
using System.Collections.Generic;

namespace DunkMaster
{
    public class MainCharacter : SingletonMono<MainCharacter>, ISaveData
    {
        /// <summary>
        /// Only the levels are serialized with JsonUtility; chances and prices are derived from
        /// them again in Init.
        /// </summary>
        [System.Serializable]
        public class MCSaveData
        {
            public int SAVE_VERSION = 1;
            /// <summary>
            /// Level 1 is the starting level; Init treats it as base values with no increments
            /// added.
            /// </summary>
            public int CritLv = 1;
            public int AccuracyLv = 1;
            public int LuckyLv = 1;
            public int SpeedLv = 1;
        }

        /// <summary>
        /// Working values derived from the levels; they are not saved and are rebuilt by Init, then
        /// raised in place by each Upgrade call.
        /// </summary>
        private int LuckyChance;
        private int LuckyUpgradePrice;

        private int CritChance;
        private int CritDamageMin;
        private int CritDamageMax;
        private int CritUpgradePrice;

        private int Accuracy;
        private int AccuracyUpgradePrice;

        private int Speed;
        private int SpeedUpgradePrice;

        /// <summary>
        /// Set by SetData and returned as-is by GetData, so level changes made by the upgrade
        /// methods are what the save system writes out.
        /// </summary>
        private MCSaveData mData;

        private MCConfig Config;

        /// <summary>
        /// Gates Update until Init has finished setting up stats and position.
        /// </summary>
        private bool mInited = false;

        /// <summary>
        /// The left spot is the character's scene position; the right spot mirrors it across x = 0.
        /// </summary>
        private Vector3 mLeftStandPos;
        private Vector3 mRightStandPos;

        private static float[] sIdleTime = {2, 1.5f, 1f, 0.8f, 0.6f, 0.4f, 0.2f, 0.1f, 0.06f, 0.05f, 0.04f};
        private static float[] RageMultiplier = { 1, 1.5f, 2, 3, 4};

        /// <summary>
        /// Impulses for throws that pass the accuracy roll; one is picked at random and its x is
        /// multiplied by the current direction.
        /// </summary>
        Vector2[] UnmissForce = {  new Vector2(158, 680),new Vector2(165, 680), new Vector2(180, 600), 
                                   new Vector2(280, 450), new Vector2(370, 400)};
        /// <summary>
        /// Impulses used when the accuracy roll fails.
        /// </summary>
        Vector2[] MissForce = {  new Vector2(150, 650), new Vector2(208, 650)};


        /// <summary>
        /// Seconds gathered toward the next money rain hit; reset after each hit.
        /// </summary>
        float mMoneyRainTimer = 0;





        #region IMPLEMENT SAVE DATA
        /// <summary>
        /// Hands back the live data object rather than a copy, so the current levels are saved.
        /// </summary>
        public object GetData()
        {
            return mData;
        }

        public void RegisterSaveData()
        {
            // Registered under the key "maincharacter" as mandatory data.
            SaveGameManager.instance.RegisterMandatoryData("maincharacter", this);
        }

        /// <summary>
        /// A null or empty string gives fresh level-1 data; otherwise the JSON replaces mData. Init
        /// reads mData, so this must come first.
        /// </summary>
        public void SetData(string data)
        {
            if (string.IsNullOrEmpty(data))
                mData = new MCSaveData();
            else
                mData = JsonUtility.FromJson<MCSaveData>(data);
        }
        #endregion


        /// <summary>
        /// Base damage comes from the current ball skin, scaled by the ball damage bonus. The x2
        /// boosters stack on Mutil, not on DamageValue, so two active boosters give 4x.
        /// </summary>
        public Damage GetDamage(bool forceCrit = false)
        {
            Damage ret = new Damage();
             // The artifact bonus adds a fraction on top of the base: base 100 with a bonus of 0.5
             // gives 150.
             ret.DamageValue = GetCurrentDamage() * (1 + ArtifactManager.instance.mBonus[(int)ArtifactBonusType.BallDamageBonus]);
            
            if (Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.x2Damage))
                ret.Mutil *= 2;

            if (BoosterManager.instance.IsBoosterActived(ActionBoosterType.x2Score))
                ret.Mutil *= 2;

           

            // Random.Range(0, 100) yields 0–99, so a CritChance of 25 crits on 25 of the 100
            // values; forceCrit skips the roll.
            if (forceCrit || Random.Range(0, 100) < GetCritChance())
            {
                // The integer Random.Range excludes its max, hence the +1: min 2 and max 4
                // multiply by 2, 3 or 4.
                ret.DamageValue *= Random.Range(GetCritMin(), GetCritMax() + 1);
                ret.IsCrit = true;
            }

            return ret;
        }

        /// <summary>
        /// Reads the ball skin data set by ChageBallData; the damage changes whenever that data is
        /// swapped.
        /// </summary>
        public BigInteger GetCurrentDamage()
        {
            return mBallSkinData.CurrentDamage;
        }

        public int GetLuckyChance()
        {
            return LuckyChance;
        }
        
        public int GetLuckyUpgradePrice()
        {
            return LuckyUpgradePrice;
        }
        
        public int GetLuckyLv()
        {
            return mData.LuckyLv;
        }
        
        public int GetLuckyMaxLv()
        {
            return Config.LuckyMaxLv;
        }
        
        /// <summary>
        /// Does nothing at max level or when diamonds fall short. Otherwise it raises the chance by
        /// the config increment and the price by 10, then charges the price from before the raise:
        /// at price 30 it charges 30 and the next price is 40.
        /// </summary>
        public void UpgradeLucky()
        {
            if (mData.LuckyLv >= Config.LuckyMaxLv)
                return;
            
            if (Singleton<GameData>.instance.GetCurrentDiamond() >= LuckyUpgradePrice)
            {
                int upgradePrice = LuckyUpgradePrice;
                LuckyChance += Config.LuckyIncrementPerLv;
                LuckyUpgradePrice += 10;
                mData.LuckyLv++;
                Singleton<GameData>.instance.UseDiamond(upgradePrice);
            }
        }
        









        public int GetCritChance()
        {
            return CritChance;
        }

        public int GetCritDamage()
        {
            // The integer max is exclusive, so this yields CritDamageMin up to CritDamageMax − 1,
            // and no artifact bonus is applied here.
            return Random.Range(CritDamageMin, CritDamageMax);
        }

        public int GetCritLv()
        {
            return mData.CritLv;
        }

        public int GetCritMin()
        {
            // The bonus is cast to int before it is added, so its fraction is dropped: a bonus of
            // 1.7 gives a factor of 2, turning a min of 2 into 4.
            return CritDamageMin * (1 + (int)ArtifactManager.instance.mBonus[(int)ArtifactBonusType.CritDamageBonus]);
        }

        public int GetCritMax()
        {
            // Same truncated artifact factor as GetCritMin, applied to the upper bound.
            return CritDamageMax * (1 + (int)ArtifactManager.instance.mBonus[(int)ArtifactBonusType.CritDamageBonus]);
        }

        public int GetCritMaxLv()
        {
            return Config.CritMaxLv;
        }

        public int GetUpgradeCritPrice()
        {
            return CritUpgradePrice;
        }

        /// <summary>
        /// Same pattern as UpgradeLucky: a max-level guard, a diamond check, raising the chance and
        /// the price by 10, then charging the old price.
        /// </summary>
        public void UpgradeCrit()
        {
            if (mData.CritLv >= Config.CritMaxLv)
                return;

            if (Singleton<GameData>.instance.GetCurrentDiamond() >= CritUpgradePrice)
            {
                int upgradePrice = CritUpgradePrice;
                CritChance += Config.CritIncrementPerLv;
                CritUpgradePrice += 10;
                mData.CritLv++;
                Singleton<GameData>.instance.UseDiamond(upgradePrice);
            }
        }

        public int GetAccuracy()
        {
            return Accuracy;
        }

        public int GetAccuracyLv()
        {
            return mData.AccuracyLv;
        }
        
        /// <summary>
        /// The int price is returned as a BigInteger.
        /// </summary>
        public BigInteger GetAccuracyUpgradePrice()
        {
            return AccuracyUpgradePrice;
        }
        
        public int GetAccuracyMaxLv()
        {
            return Config.AccuracyMaxLv;
        }
        
        /// <summary>
        /// Same pattern as the other upgrades, applied to Accuracy, which is the percent roll used
        /// when spawning balls.
        /// </summary>
        public void UpgradeAccuracy()
        {
            if (mData.AccuracyLv >= Config.AccuracyMaxLv)
                return;
            
            if (Singleton<GameData>.instance.GetCurrentDiamond() >= AccuracyUpgradePrice)
            {
                int upgradePrice = AccuracyUpgradePrice;
                Accuracy += Config.AccuracyIncrementPerLv;
                AccuracyUpgradePrice += 10;
                mData.AccuracyLv++;
                Singleton<GameData>.instance.UseDiamond(upgradePrice);
            }
        }











        public int GetSpeed()
        {
            // The result indexes IdleAni, so the artifact idle speed bonus plus the upgraded speed
            // must stay within IdleAni's length.
            return Speed + (int)ArtifactManager.instance.mBonus[(int)ArtifactBonusType.IdleSpeedBonus];
        }
        
        public int GetSpeedUpgradePrice()
        {
            return SpeedUpgradePrice;
        }
        
        public int GetSpeedLv()
        {
            return mData.SpeedLv;
        }
        
        public int GetSpeedMaxLv()
        {
            return Config.SpeedMaxLv;
        }
        
        /// <summary>
        /// Raising Speed moves the idle animation index up by the increment, so the chosen idle
        /// clip changes with the level.
        /// </summary>
        public void UpgradeSpeed()
        {
            if (mData.SpeedLv >= Config.SpeedMaxLv)
                return;
            
            if (Singleton<GameData>.instance.GetCurrentDiamond() >= SpeedUpgradePrice)
            {
                int upgradePrice = SpeedUpgradePrice;
                Speed += Config.SpeedIncrementPerLv;
                SpeedUpgradePrice += 10;
                mData.SpeedLv++;
                Singleton<GameData>.instance.UseDiamond(upgradePrice);
            }
        }

        /// <summary>
        /// Reports whether Init has completed.
        /// </summary>
        public bool Inited
        {
            get
            {
                return mInited;
            }
        }

        /// <summary>
        /// Needs mData from SetData first. Each stat is rebuilt as base + increment × (level − 1)
        /// and each price as base + 10 × (level − 1), matching repeated upgrades. For example,
        /// AccuracyLv 4 with a base of 50 and an increment of 5 gives 65, at a price of base + 30.
        /// </summary>
        public void Init()
        {
            Config = Resources.Load<MCConfig>("Config/MCConfig");

            mLeftStandPos = this.transform.position;
            mRightStandPos = this.transform.position;
            // Negating x puts the right stand spot at the mirror image of the left one.
            mRightStandPos.x *= -1;

            // Only crit chance and price grow with level here; the crit damage range stays at the
            // config base.
            if (mData.CritLv == 1)
            {   
                CritChance = Config.BaseCritChance;
                CritDamageMin = Config.BaseCritDamage[0];
                CritDamageMax = Config.BaseCritDamage[1];
                CritUpgradePrice = Config.BaseUpgradeCritPrice;
            }
            else
            {
                
                CritUpgradePrice = Config.BaseUpgradeCritPrice + 10 * (mData.CritLv - 1);
                CritDamageMin = Config.BaseCritDamage[0];
                CritDamageMax = Config.BaseCritDamage[1];
                CritChance = Config.BaseCritChance + Config.CritIncrementPerLv * (mData.CritLv - 1);
            }

            // A saved level above the config max is lowered to the max, so the stat and price
            // formulas below stay within the configured range.
            if (mData.AccuracyLv > Config.AccuracyMaxLv)
                mData.AccuracyLv = Config.AccuracyMaxLv;

            if (mData.AccuracyLv == 1)
            {   
                Accuracy = Config.BaseAccuracy;
                AccuracyUpgradePrice = Config.BaseUpgradeAccuracyPrice;
            }
            else
            {
                AccuracyUpgradePrice = Config.BaseUpgradeAccuracyPrice + 10 * (mData.AccuracyLv - 1);
                Accuracy = Config.BaseAccuracy + Config.AccuracyIncrementPerLv * (mData.AccuracyLv - 1);
            }




            if (mData.LuckyLv > Config.LuckyMaxLv)
                mData.LuckyLv = Config.LuckyMaxLv;
            
            if (mData.LuckyLv == 1)
            {   
                LuckyChance = Config.BaseLucky;
                LuckyUpgradePrice = Config.BaseUpgradeLuckyPrice;
            }
            else
            {
                LuckyUpgradePrice = Config.BaseUpgradeLuckyPrice + 10 * (mData.LuckyLv - 1);
                LuckyChance = Config.BaseLucky + Config.LuckyIncrementPerLv * (mData.LuckyLv - 1);
            }








            if (mData.SpeedLv > Config.SpeedMaxLv)
                mData.SpeedLv = Config.SpeedMaxLv;
            
            if (mData.SpeedLv == 1)
            {   
                Speed = Config.BaseSpeed;
                SpeedUpgradePrice = Config.BaseUpgradeSpeedPrice;
            }
            else
            {
                SpeedUpgradePrice = Config.BaseUpgradeSpeedPrice + 10 * (mData.SpeedLv - 1);
                Speed = Config.BaseSpeed + Config.SpeedIncrementPerLv * (mData.SpeedLv - 1);
            }

            // Runs after every stat is set, so the booster tab sees the final values.
            SingletonUI<MainMenu>.instance.BoosterTab.InitUI();

            // Places and faces the character for the current direction before play starts.
            OnDirectionChange();
            // Rechecks the upgrade badge each time the diamond count changes.
            Singleton<GameData>.instance.EventOnDiamondChange += CheckNotify;

            mInited = true;
        }
        
        /// <summary>
        /// Nothing runs until Init completes or while the game is paused.
        /// </summary>
        void Update()
        {
            if(!mInited || SingletonMono<GameManager>.instance.IsPauseAction)
                return;

            float dt = Time.deltaTime;

            EnemyLogic target = SingletonMono<LevelManager>.instance.GetTarget();
            // A target that cannot be targeted and has no fatality yet is waiting for a finishing
            // dunk. The first time, it defers to the dunk skill tutorial once the swipe tutorial
            // is done.
            if(target != null && target.CanTarget == false && target.IsDoneFatality == false)
            {
                if(!SingletonMono<TutorialManager>.instance.OnTutorial
                    && SingletonMono<TutorialManager>.instance.IsCompleteTutorial((int)TutorialType.SwipeTutorial)
                    && !SingletonMono<TutorialManager>.instance.IsCompleteTutorial((int)TutorialType.DunkSkill))
                    SingletonMono<TutorialManager>.instance.TriggerTutorial((int)TutorialType.DunkSkill);
                else if(!SingletonMono<TutorialManager>.instance.OnTutorial)
                {
                    // While the target awaits a finish and no tutorial is on screen, this retries
                    // every frame; the return skips the booster work for that frame.
                    ForcePlayFatality();
                    return;
                }
            }

            // With autotap on, any other animation except a dunk is replaced by AutoTapAni, and
            // the Complete handler keeps replaying it.
            if(BoosterManager.instance.IsBoosterActived(ActionBoosterType.Autotap) && mSkeletonAnimation.AnimationName != AutoTapAni && !OnDunkSkill) {
                mSkeletonAnimation.state.SetAnimation(0, AutoTapAni, false);
            }

            // Money rain works only while the target can be targeted.
            if(BoosterManager.instance.IsBoosterActived(ActionBoosterType.MoneyRain) && target != null && target.CanTarget)
            {
                mMoneyRainTimer += dt;
                if(mMoneyRainTimer > 0.5f)
                {
                    if(target != null)
                    {
                        // The hit scales with enemy max HP, the booster modifier and the elapsed
                        // time: MaxHp 1000, modifier 0.1 and 0.52 s give 130. It is floored at 1.
                        BigInteger rainMoney = target.MaxHp * BoosterManager.instance.BoosterModifier(ActionBoosterType.MoneyRain) * mMoneyRainTimer * 2.5f;
                        if(rainMoney < 1)
                            rainMoney = 1;

                        Vector2 pos = Vector2.zero;
                        // A random point in the middle-upper band of the screen, used for both the
                        // floating number and the tap effect.
                        pos.x = Random.Range(0.2f, 0.8f) * Screen.width;
                        pos.y = Random.Range(0.5f, 0.7f) * Screen.height;

                        SingletonMono<GameManager>.instance.OnDealDamage(rainMoney);

                        FlyingDamage.CreateObject( rainMoney.ToDisplayString(), 1, Camera.main.ScreenToWorldPoint(pos));
                        TapEffect.CreateTapEffect(pos);
                    }

                    mMoneyRainTimer = 0;
                }
                

                // This block is outside the timer check, so a falling ball spawns every frame
                // while the booster runs.
                Vector3 spawnPos = Vector3.zero;
                Cloth cloth = LevelManager.instance.GetCurrentCloth();

                spawnPos.x = Random.Range(0.1f, 0.9f) * Screen.width;
                // 1.1 × screen height starts the ball just above the top edge of the screen.
                spawnPos.y = 1.1f* Screen.height;
                spawnPos = Camera.main.ScreenToWorldPoint(spawnPos);
                // Z is zeroed to put the ball on the gameplay plane instead of the camera's depth.
                spawnPos.z = 0;             
                if(cloth != null)
                    spawnPos.x = cloth.transform.position.x + Random.Range(-1f, 1f);

                Ball ball = Ball.CreateObject( SingletonMono<BallSkinManager>.instance.GetRandomMcBallSprite(), false, 1.4f);
                ball.transform.position = spawnPos;
                ball.MyBody2D.velocity = Vector3.down * 10;
                ball.MyBody2D.AddTorque(Random.Range(-30, 30));
            }
        }

        
        /// <summary>
        /// True when a tap may start a new shot right away; Start clears it as a shot begins, and
        /// the shot's "Shoot" event sets it again.
        /// </summary>
        bool mCanSkip = true;

        /// <summary>
        /// Taps start a throw animation but deal no damage directly; damage travels on the ball
        /// spawned at the "Shoot" event. Taps during a dunk or autotap are ignored, and no tap
        /// effect is drawn for them.
        /// </summary>
        public void DealDamage(Vector2 pos, bool tapeffect = true)
        {
            

            if(System.Array.Exists<string>(DunkAni, x => mSkeletonAnimation.AnimationName == x) || mSkeletonAnimation.AnimationName == AutoTapAni)
                return;

           
            // From idle, or when skipping is allowed, the tap shot ShootAni[1] starts at once.
            if(mCanSkip || System.Array.Exists<string>(IdleAni, x => mSkeletonAnimation.AnimationName == x) )
                mSkeletonAnimation.state.SetAnimation(0, ShootAni[1], false);
            else if(System.Array.Exists<string>(ShootAni, x => mSkeletonAnimation.AnimationName == x) && !mCanSkip)
                mForceShoot = true;
            

            if(tapeffect)
                TapEffect.CreateTapEffect(pos);
        }

        private void OnDirectionChange()
        {
            // A positive direction uses the left spot, and any other value uses the right.
            transform.position = LevelManager.instance.CurrentDirection > 0 ? mLeftStandPos : mRightStandPos;

            Vector3 temp = transform.localScale;
            // The scale x sign follows the direction, mirroring the sprite: direction −1 makes it
            // negative.
            temp.x = Mathf.Abs(temp.x) * LevelManager.instance.CurrentDirection;
            transform.localScale = temp;
        }

        /// <summary>
        /// Throws a ball with the current skin's sprite. The accuracy percent roll, or
        /// forceExactly, picks a hitting impulse; otherwise a missing one is used.
        /// </summary>
        Ball SpawnBallObject(Vector3 startPos, bool forceExactly = false)
        {
            SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.THROW);

            int direction = LevelManager.instance.CurrentDirection;

            Ball ball = Ball.CreateObject(SingletonMono<BallSkinManager>.instance.GetMcBallSprite(mBallSkinData.BallIndex), false, 4f);
            ball.transform.position = startPos;
            // Velocity is cleared so the throw depends only on the impulse added below.
            ball.MyBody2D.velocity = Vector3.zero;

            if(forceExactly || Random.Range(0,100) < SingletonMono<MainCharacter>.instance.GetAccuracy())
            {
                Vector2 force = UnmissForce[Random.Range(0, UnmissForce.Length)];
                ball.MyBody2D.AddForce(new Vector2(direction * force.x, force.y));
            }
            else
            {
                Vector2 force = MissForce[Random.Range(0, MissForce.Length)];
                ball.MyBody2D.AddForce(new Vector2(direction * force.x, force.y));
            }

            // The spin direction follows the throw direction.
            ball.MyBody2D.AddTorque(direction * Random.Range(15, 30));

            return ball;
        }

        int mDunkAniIndex = 0;
        /// <summary>
        /// Plays the dunk clips in turn: with three clips the order is 0, 1, 2, 0, …
        /// </summary>
        public void SkillDunk()
        {
            mSkeletonAnimation.state.SetAnimation(0, DunkAni[mDunkAniIndex], false);
            mDunkAniIndex = (mDunkAniIndex + 1) % DunkAni.Length;

        }


        #region SPINE
        /// <summary>
        /// IdleAni is indexed by GetSpeed. ShootAni[0] is the automatic shot from idle and
        /// ShootAni[1] the tap shot.
        /// </summary>
        [SpineAnimation]
        public string[] IdleAni;
        [SpineAnimation]
        public string[] ShootAni;

        [SpineAnimation]
        public string[] DunkAni;

        [SpineAnimation]
        public string AutoTapAni;
        

        SkeletonAnimation mSkeletonAnimation;
        /// <summary>
        /// Caches the SkeletonAnimation and wires the three Spine callbacks, so methods that play
        /// animations depend on this having run.
        /// </summary>
        void Start()
        {
            mSkeletonAnimation = GetComponent<SkeletonAnimation>();
            // Chooses the next animation each time one finishes; while paused it falls back to
            // idle.
            mSkeletonAnimation.state.Complete += entry =>
            {
                if(SingletonMono<GameManager>.instance.IsPauseAction)
                {
                    mSkeletonAnimation.state.SetAnimation(0, IdleAni[GetSpeed()], false);
                    return;
                }


                if(BoosterManager.instance.IsBoosterActived(ActionBoosterType.Autotap))
                {
                    // When a dunk ends under autotap, the map and chest colors are restored and
                    // autotap resumes. Update(0) applies the new pose in the same frame.
                    if(System.Array.Exists<string>(DunkAni, x => entry.animation.name == x))
                    {
                        LevelManager.instance.SetMapColorTarget(1.0f);
                        FairyChest.instance.SetColorTarget(1.0f);

                        OnDirectionChange();
                        mSkeletonAnimation.state.SetAnimation(0, AutoTapAni, false);
                        mSkeletonAnimation.Update(0);
                        OnDunkSkill = false;
                    }
                    else
                    {
                        mSkeletonAnimation.state.SetAnimation(0, AutoTapAni, false);
                    }


                }
                else if(System.Array.Exists<string>(IdleAni, x => entry.animation.name == x))
                {

                    // Idle turns into an automatic shot once the shoot tutorial is done and a
                    // targetable enemy exists; otherwise idle repeats at the current speed.
                    if(!SingletonMono<GameManager>.instance.IsPauseAction && SingletonMono<TutorialManager>.instance.IsCompleteTutorial((int)TutorialType.ShootTutorial) && LevelManager.instance.GetTarget() != null && LevelManager.instance.GetTarget().CanTarget)
                        mSkeletonAnimation.state.SetAnimation(0, ShootAni[0], false);
                    else
                        mSkeletonAnimation.state.SetAnimation(0, IdleAni[GetSpeed()], false);

                }
                else if( System.Array.Exists<string>(ShootAni, x => entry.animation.name == x))
                {
                    // After any shot the character returns to the speed-indexed idle.
                    mSkeletonAnimation.state.SetAnimation(0, IdleAni[GetSpeed()], false);
                }
                else if( System.Array.Exists<string>(DunkAni, x => entry.animation.name == x))
                {
                    // A finished dunk restores the colors, faces the current direction (which the
                    // "Dunk" event may have flipped) and goes back to idle.
                    LevelManager.instance.SetMapColorTarget(1.0f);
                    FairyChest.instance.SetColorTarget(1.0f);

                    OnDirectionChange();
                    mSkeletonAnimation.state.SetAnimation(0, IdleAni[GetSpeed()], false);
                    mSkeletonAnimation.Update(0);
                    OnDunkSkill = false;

                }
                else
                {
                    mSkeletonAnimation.state.SetAnimation(0, IdleAni[GetSpeed()], false);
                }
            };


            // Runs as an animation begins and keeps OnDunkSkill and mCanSkip in step with what is
            // playing.
            mSkeletonAnimation.state.Start += entry =>
            {
                
                if( System.Array.Exists<string>(ShootAni, x => entry.animation.name == x))
                {
                    OnDunkSkill = false;
                    // Blocks an immediate tap re-shot until this shot reaches its "Shoot" event.
                    mCanSkip = false;
                }
                else if(System.Array.Exists<string>(IdleAni, x => entry.animation.name == x))
                {
                    OnDirectionChange();
                    OnDunkSkill = false;

                    FairyChest.instance.SetColorTarget(1.0f);

                }
                else if(entry.animation.name == AutoTapAni)
                {
                    OnDunkSkill = false;
                    OnDirectionChange();
                }

                // This is checked separately from the chain above, since a dunk clip matches none
                // of those branches.
                if( System.Array.Exists<string>(DunkAni, x => entry.animation.name == x))
                {
                    OnDunkSkill = true;

                    // The dunk dims the map and chest and removes every ball in flight.
                    LevelManager.instance.SetMapColorTarget(0f);
                    FairyChest.instance.SetColorTarget(0f);

                    Ball.DestroyAllBall();

                    // The character slides 0.2 units off its stand spot, with opposite signs for
                    // the two sides, over 0.2 seconds via DOTween.
                    Vector3 standPos = mLeftStandPos + new Vector3(0.2f, 0, 0);
                    if(LevelManager.instance.CurrentDirection < 0)
                            standPos = mRightStandPos + new Vector3(-0.2f, 0, 0);

                    this.transform.DOMove(standPos, 0.2f);
                }
            };

            mSkeletonAnimation.state.Event += (entry, e) => 
            {
                // The "Shoot" keyframe of a shot throws the ball. Its damage is rolled at release,
                // then the next ball skin is loaded for the following throw.
                if(e.Data.Name == "Shoot" && System.Array.Exists<string>(ShootAni, x => entry.animation.name == x))
                {
                    Ball ball = SpawnBallObject(new Vector3(-1.7f * LevelManager.instance.CurrentDirection, 1.6f, 0));
                    ball.DamageHolder = GetDamage(false);
                    
                    // After each throw the next unlocked ball skin is taken in turn, so damage
                    // and sprite change per shot.
                    ChageBallData(SingletonMono<BallSkinManager>.instance.GetNextMcBall());

                    // The throw has been released, so a new tap may start another shot at once.
                    mCanSkip = true;

                    // A tap queued during the wind-up fires now as a tap shot.
                    if(mForceShoot)
                    {
                        mForceShoot = false;
                        mSkeletonAnimation.state.SetAnimation(0, ShootAni[1], false);
                    }
                }
                else if(e.Data.Name == "Dunk" && System.Array.Exists<string>(DunkAni, x => entry.animation.name == x))
                {
                    CameraShake.instance.Shake(0.1f, 0.5f); 

                    Ball dunk = Ball.CreateObject(null, false, 4f);
                    dunk.transform.position = LevelManager.instance.GetCurrentCloth().transform.position + new Vector3(0f, 1.5f, 0f);
                    dunk.MyBody2D.AddForce(new Vector2(10, -500));
                    
                    
                    EnemyLogic enemy = LevelManager.instance.GetTarget();
                    if(enemy != null && enemy.CanTarget == false && enemy.IsDoneFatality == false)
                    {
                        SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.DUNK_EXPLODE);
                        enemy.DoneFatality();
                        LevelManager.instance.ChangeDirection();
                    }
                }
                else if(e.Data.Name == "Shoot" && entry.animation.name == AutoTapAni)
                {
                    Ball ball = SpawnBallObject(new Vector3(-1.7f * LevelManager.instance.CurrentDirection, 1.6f, 0), false);
                    ball.DamageHolder = GetDamage(true);
                    ChageBallData(SingletonMono<BallSkinManager>.instance.GetNextMcBall());
                }
            };
        }

        /// <summary>
        /// True from the start of a dunk until a shot, idle or autotap starts or the dunk
        /// completes. It keeps Update from replacing the dunk with autotap.
        /// </summary>
        public bool OnDunkSkill { get; private set;}
        /// <summary>
        /// One pending tap shot, consumed at the next "Shoot" event.
        /// </summary>
        bool mForceShoot = false;

        /// <summary>
        /// Swaps the ball drawn in the hands. A skin found in BallSkinDic is reused; otherwise a
        /// new skin gets remapped clones of the "Layer 3" attachments in slots "Bong" and "Bong3",
        /// built from the default skin with the sprite and the renderer's material.
        /// </summary>
        public void OnChangeBallSkin(Sprite ballSprite)
        {
            Skin combinedSkin = null;

            Skeleton skel = mSkeletonAnimation.skeleton;

            if(BallSkinDic.ContainsKey(ballSprite))
            {
                combinedSkin = BallSkinDic[ballSprite];
            }
            else
            {
                
 
                Skin oriSkin = skel.Data.FindSkin("default");
                combinedSkin = new Skin(ballSprite.name);

                int slotIndex = skel.FindSlotIndex("Bong");
                Attachment ori = oriSkin.GetAttachment(slotIndex, "Layer 3");

                Attachment newSlot = ori.GetRemappedClone(ballSprite, GetComponent<Renderer>().material, true);

                int slotIndex2 = skel.FindSlotIndex("Bong3");
                Attachment ori2 = oriSkin.GetAttachment(slotIndex2, "Layer 3");

                Attachment newSlot2 = ori2.GetRemappedClone(ballSprite, GetComponent<Renderer>().material, true);

                // Both attachments are set only when the first clone was produced.
                if(newSlot != null)
                {
                    combinedSkin.SetAttachment(slotIndex, "Layer 3", newSlot);
                    combinedSkin.SetAttachment(slotIndex2, "Layer 3", newSlot2);
                }

                
            }
            
            skel.SetSkin(combinedSkin);
            // Resetting slots to the setup pose makes them pick up the new skin's attachments, and
            // Update(0) shows the change in the same frame.
            skel.SetSlotsToSetupPose();
            mSkeletonAnimation.Update(0);
        }

        private Dictionary<Sprite, Skin> BallSkinDic = new Dictionary<Sprite, Skin>();

        BallSkinData mBallSkinData;
        /// <summary>
        /// Stores the data GetCurrentDamage reads and updates the held ball sprite to match its
        /// BallIndex.
        /// </summary>
        public void ChageBallData(BallSkinData _newData)
        {
            mBallSkinData = _newData;

            OnChangeBallSkin(SingletonMono<BallSkinManager>.instance.GetMcBallSprite(mBallSkinData.BallIndex));
            
        }
        #endregion

        #region Tutorial
        public void ForcePlayFatality()
        {
            // Before the dunk skill tutorial is done, the fatality is applied with no dunk
            // animation.
            if(!TutorialManager.instance.IsCompleteTutorial((int)TutorialType.DunkSkill))
            {
                EnemyLogic enemy = LevelManager.instance.GetTarget();
                if(enemy != null && enemy.CanTarget == false && enemy.IsDoneFatality == false)
                {
                    SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.DUNK_EXPLODE);
                    enemy.DoneFatality();
                    LevelManager.instance.ChangeDirection();
                    OnDirectionChange();
                }

                return;
            }
            // A dunk already playing is not restarted, so repeated calls from Update each frame
            // leave it running. The clip comes from the artifact manager rather than the SkillDunk
            // rotation.
            if(!System.Array.Exists<string>(DunkAni, x => mSkeletonAnimation.AnimationName == x))
            {
                // Clearing the tracks drops the current animation so the dunk starts cleanly on
                // track 0.
                mSkeletonAnimation.state.ClearTracks();
                mSkeletonAnimation.state.SetAnimation(0 , DunkAni[ArtifactManager.instance.GetDunkSkillIndex()], false);
            }
        }

        /// <summary>
        /// Starts the automatic shot directly, without the idle or target checks in the Complete
        /// handler.
        /// </summary>
        public void ForceShootTutorial()
        {
            mSkeletonAnimation.state.SetAnimation(0 , ShootAni[0], false);
        }
        
        /// <summary>
        /// Shows the booster tab badge when any stat is below its max and affordable. It returns
        /// early, leaving the badge as it was, before the swipe tutorial is done or while the tab
        /// is open.
        /// </summary>
        public void CheckNotify()
        {
            if (!TutorialManager.instance.IsCompleteTutorial((int)TutorialType.SwipeTutorial))
            {
                return;
            }
            if (SingletonUI<MainMenu>.instance.BoosterTab.gameObject.activeSelf)
            {
                return;
            }

            bool activeNoti = false;

            if (GetAccuracyLv() < GetAccuracyMaxLv() && Singleton<GameData>.instance.GetCurrentDiamond() >= GetAccuracyUpgradePrice())
            {
                activeNoti = true;
            }

            // Each later check is skipped once an earlier stat has turned the badge on.
            if (!activeNoti && GetCritLv() < GetCritMaxLv() && Singleton<GameData>.instance.GetCurrentDiamond() >= GetUpgradeCritPrice())
            {
                activeNoti = true;
            }

            if (!activeNoti && GetLuckyLv() < GetLuckyMaxLv() && Singleton<GameData>.instance.GetCurrentDiamond() >= GetLuckyUpgradePrice())
            {
                activeNoti = true;
            }

            if (!activeNoti && GetSpeedLv() < GetSpeedMaxLv() && Singleton<GameData>.instance.GetCurrentDiamond() >= GetSpeedUpgradePrice())
            {
                activeNoti = true;
            }

            if (activeNoti)
            {
                // The badge is switched on only if it is currently off.
                if (!SingletonUI<MainMenu>.instance.BoosterTabButton.NewIcon.gameObject.activeSelf)
                {
                    SingletonUI<MainMenu>.instance.BoosterTabButton.NewIcon.gameObject.SetActive(true);
                }
            }
            else
            {
                SingletonUI<MainMenu>.instance.BoosterTabButton.NewIcon.gameObject.SetActive(false);
            }

        }
        #endregion
    }
}

using System;
using System.Collections;
using AFramework;
using SIS;
using UnityEngine;

namespace DunkMaster
{
    /// <summary>
    /// The start of the game: registers and loads every save, then inits the managers once the
    /// scene's Start methods have run. Also owns the touch entry point, the rage meter, the menu
    /// pause, prestige, and saving when the game loses focus or quits.
    /// </summary>
    public class GameManager : SingletonMono<GameManager>
    {
        /// <summary>
        /// A watched video pays this many times the base reward.
        /// </summary>
        public static int sAdsMutilReward = 3;

        /// <summary>
        /// Parent of the baskets; set by the scene.
        /// </summary>
        public GameObject OptionalActionObject;

        /// <summary>
        /// One sprite per RewardType, in enum order; set by the scene.
        /// </summary>
        public Sprite[] RewardSprite;

        /// <summary>
        /// Loaded from Resources "Config/ShopConfig" when the scene leaves it empty.
        /// </summary>
        public ShopConfig ShopTabConfig;

        /// <summary>
        /// Raised when the rage level changes.
        /// </summary>
        public Action<RageType> EventOnRageChanged;

        /// <summary>
        /// True while a menu tab is open; play waits meanwhile.
        /// </summary>
        public bool IsPauseAction { get; private set; }

        private const int BallCacheNum = 20;
        private const int FlyingDamageCacheNum = 20;
        private const int TapEffectCacheNum = 10;

        /// <summary>
        /// Each touch adds to the rage meter (0..1), which drains with time; the meter is split
        /// into five equal bands, None to Ultra.
        /// </summary>
        private const float RagePerTouch = 0.1f;
        private const float RageDecayPerSecond = 0.25f;

        /// <summary>
        /// Medals for the highest of these levels reached at prestige, the same milestones the
        /// artifact tab's progress bar shows.
        /// </summary>
        private static int[] sPrestigeLevel = { 10, 15, 20, 25, 30 };
        private static int[] sPrestigeMedal = { 1, 2, 4, 6, 10 };

        private float mRage;
        private RageType mRageType = RageType.None;
        private bool mInited;

        private void Awake()
        {
            if (ShopTabConfig == null)
            {
                ShopTabConfig = Resources.Load<ShopConfig>("Config/ShopConfig");
            }

            // Loaded here, before any Start or Update reads the saved data.
            Singleton<GameData>.instance.RegisterSaveData();
            SingletonMono<LevelManager>.instance.RegisterSaveData();
            SingletonMono<MainCharacter>.instance.RegisterSaveData();
            Singleton<ArtifactManager>.instance.RegisterSaveData();
            Singleton<AchievementManager>.instance.RegisterSaveData();
            SingletonMono<BoosterManager>.instance.RegisterSaveData();
            SingletonMono<BallSkinManager>.instance.RegisterSaveData();
            SingletonMono<DailyRewardManager>.instance.RegisterSaveData();
            SingletonMono<OfflineGold>.instance.RegisterSaveData();
            SingletonMono<TutorialManager>.instance.RegisterSaveData();
            SingletonMono<SoundManager>.instance.RegisterSaveData();
            Singleton<SaveGameManager>.instance.Load();

            // MainMenu.Start and BallSkinManager.Update read the ball config, which
            // BallSkinManager.Init loads only after MainCharacter.Start: both stay off until the
            // managers are ready.
            SingletonUI<MainMenu>.instance.enabled = false;
            SingletonMono<BallSkinManager>.instance.enabled = false;
        }

        /// <summary>
        /// Waits one frame so every scene Start (the character's skeleton, the menus' buttons) has
        /// run. Configs and data go before the UI that shows them: achievements before anything
        /// that can add progress, artifacts before the booster timers that read their bonus, the
        /// level before the character, the character before the balls.
        /// </summary>
        private IEnumerator Start()
        {
            yield return null;

            Ball.InitCache(BallCacheNum);
            FlyingDamage.InitCache(FlyingDamageCacheNum);
            TapEffect.InitCache(TapEffectCacheNum);

            IAPListener iapListener = FindObjectOfType<IAPListener>();
            if (iapListener == null)
            {
                iapListener = gameObject.AddComponent<IAPListener>();
            }
            iapListener.Init();

            Singleton<AchievementManager>.instance.Init();
            Singleton<ArtifactManager>.instance.Init();
            SingletonMono<LevelManager>.instance.Init();
            SingletonMono<MainCharacter>.instance.Init();
            SingletonMono<BallSkinManager>.instance.Init();
            SingletonMono<BoosterManager>.instance.Init();
            SingletonMono<DailyRewardManager>.instance.Init();
            SingletonMono<OfflineGold>.instance.Init();

            SingletonUI<MainMenu>.instance.enabled = true;
            SingletonMono<BallSkinManager>.instance.enabled = true;
            SingletonMono<FairyChest>.instance.FairyStatus = true;
            mInited = true;
        }

        private void Update()
        {
            // The forever-booster trials (the VIP try) count down here; nothing else runs them.
            for (int i = 0; i < (int)GameData.ForeverBoosterType.NUM; ++i)
            {
                Singleton<GameData>.instance.UpdateTryForeverBooster((GameData.ForeverBoosterType)i, Time.deltaTime);
            }

            if (mRage > 0)
            {
                mRage = Mathf.Max(0, mRage - RageDecayPerSecond * Time.deltaTime);
                UpdateRageType();
            }
        }

        /// <summary>
        /// A touch on the action area. It always reaches the tutorial; while play is paused it does
        /// nothing else.
        /// </summary>
        public void OnNormalTouch(Vector2 position)
        {
            if (!mInited)
            {
                return;
            }

            // The swipe tutorial follows the shoot tutorial; nothing else triggers it. Checked
            // after OnTouch, so the touch that ends the shoot tutorial shows the swipe hint.
            TutorialManager tutorial = SingletonMono<TutorialManager>.instance;
            tutorial.OnTouch();
            if (!tutorial.OnTutorial
                && tutorial.IsCompleteTutorial((int)TutorialType.ShootTutorial)
                && !tutorial.IsCompleteTutorial((int)TutorialType.SwipeTutorial))
            {
                tutorial.TriggerTutorial((int)TutorialType.SwipeTutorial);
            }

            if (IsPauseAction)
            {
                return;
            }
            SingletonMono<MainCharacter>.instance.DealDamage(position);
            mRage = Mathf.Min(1, mRage + RagePerTouch);
            UpdateRageType();
        }

        /// <summary>
        /// A scoring ball or the money rain: damages the current target while it can be targeted.
        /// </summary>
        public void OnDealDamage(BigInteger damage)
        {
            EnemyLogic target = SingletonMono<LevelManager>.instance.GetTarget();
            if (target != null && target.CanTarget)
            {
                target.ApplyDamage(damage);
            }
        }

        public void OnShowMenu()
        {
            IsPauseAction = true;
        }

        public void OnHideMenu()
        {
            IsPauseAction = false;
        }

        private void UpdateRageType()
        {
            RageType rage = (RageType)Mathf.Min((int)(mRage * 5), (int)RageType.Ultra);
            if (rage == mRageType)
            {
                return;
            }
            mRageType = rage;
            if (EventOnRageChanged != null)
            {
                EventOnRageChanged(rage);
            }
        }

        /// <summary>
        /// When the network is down and showPopup is set, PopupOK says so.
        /// </summary>
        public bool CheckInternet(bool showPopup)
        {
            bool reachable = Application.internetReachability != NetworkReachability.NotReachable;
            if (!reachable && showPopup)
            {
                SingletonMono<PopupManager>.instance.Push("PopupOK", "No Internet", "Please check your internet connection and try again.");
            }
            return reachable;
        }

        /// <summary>
        /// When no video is ready and showPopup is set, PopupOK says so.
        /// </summary>
        public bool CheckAds(bool showPopup)
        {
            bool available = SingletonMono<AdsManager>.instance.IsVideoAvailable();
            if (!available && showPopup)
            {
                SingletonMono<PopupManager>.instance.Push("PopupOK", "No Video", "No video is available right now. Please try again later.");
            }
            return available;
        }

        /// <summary>
        /// 0 below level 10, then 1, 2, 4, 6 and 10 medals from levels 10, 15, 20, 25 and 30.
        /// </summary>
        public int GetMedalWhenPrestige()
        {
            int level = SingletonMono<LevelManager>.instance.GetCurrentLv();
            int medal = 0;
            for (int i = 0; i < sPrestigeLevel.Length; ++i)
            {
                if (level >= sPrestigeLevel[i])
                {
                    medal = sPrestigeMedal[i];
                }
            }
            return medal;
        }

        /// <summary>
        /// The medals are counted before LevelManager sets the level back to 1; the trophy flies
        /// in once GameData has raised the prestige counter.
        /// </summary>
        public void Prestige()
        {
            Singleton<GameData>.instance.Prestige(GetMedalWhenPrestige());
            SingletonMono<LevelManager>.instance.Prestige();
            SingletonMono<BallSkinManager>.instance.Prestige();
            SingletonUI<MainMenu>.instance.ArtifactTab.OnPrestige();
            Singleton<SaveGameManager>.instance.Save(true, true);
        }

        private void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                Singleton<SaveGameManager>.instance.Save(true, true);
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                Singleton<SaveGameManager>.instance.Save(true, true);
            }
        }

        private void OnApplicationQuit()
        {
            Singleton<SaveGameManager>.instance.Save(true, true);
        }
    }
}

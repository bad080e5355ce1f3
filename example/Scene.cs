using System;
using AFramework;
using DunkMaster;
using SIS;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The game's one scene: its root objects and the values the scene holds (array sizes, Spine
/// animation names, asset references, objects that start inactive). Component and GameObject
/// fields left empty get blank placeholder children from the engine at the first frame, so only
/// what the code can't get that way is set here.
/// </summary>
public static class Scene
{
    public static void Build()
    {
        // GameManager comes first: its Awake registers and loads the saves the others read.
        GameManager game = Add<GameManager>("GameManager");
        game.OptionalActionObject = Node("Baskets");
        game.RewardSprite = Sprites("Sprites/Reward/Reward", Enum.GetValues(typeof(RewardType)).Length);
        game.ShopTabConfig = Resources.Load<ShopConfig>("Config/ShopConfig");

        GameObject camera = Node("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        Camera view = camera.AddComponent<Camera>();
        view.orthographic = true;
        view.orthographicSize = 9.6f;
        camera.AddComponent<CameraShake>();

        Add<SoundManager>("SoundManager");
        Add<AdsManager>("AdsManager");
        Add<IAPListener>("IAPListener");
        Add<LevelManager>("LevelManager");
        Add<DailyRewardManager>("DailyRewardManager");
        Add<OfflineGold>("OfflineGold");
        Add<BoosterManager>("BoosterManager").BoosterSprites = Sprites("Sprites/Booster/Booster", 8);

        BallSkinManager balls = Add<BallSkinManager>("BallSkinManager");
        balls.McBallSprites = Sprites("Sprites/Ball/Ball", Resources.Load<BallSkinConfig>("Config/BallSkinConfig").Record.Count);
        balls.PetBallSprites = Sprites("Sprites/Ball/PetBall", 1);

        UIGlobalInfo info = Add<UIGlobalInfo>("UIGlobalInfo");
        info.NormalBoosterRewardSprites = Sprites("Sprites/Booster/NormalBooster", 4);
        info.ForeverBoosterRewardSprites = Sprites("Sprites/Booster/ForeverBooster", (int)GameData.ForeverBoosterType.NUM);

        BuildWorld();

        GameObject canvas = Node("Canvas");
        // UI positions are screen pixels, as on a screen-space canvas.
        canvas.transform.position = new Vector3(540, 960, 0);
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        canvas.AddComponent<CanvasManager>();
        Add<ActionPhaseTouch>("ActionPhaseTouch", canvas);
        BuildActionMenu(canvas);
        BuildMainMenu(canvas);
        Add<TutorialManager>("TutorialManager", canvas);
        // Last, so open popups are drawn over everything; its children are the open popups.
        Add<PopupManager>("PopupManager", canvas);
    }

    /// <summary>
    /// The character throws from (-1.7, 1.6) towards the baskets' ScorePoint at (2.6, 2.7),
    /// both mirrored by the play direction (see Prefabs/Basket).
    /// </summary>
    private static void BuildWorld()
    {
        GameObject character = Node("MainCharacter");
        character.transform.position = new Vector3(-2f, -1.1f, 0);
        SkeletonAnimation skeleton = Skeleton(character, "Spine/Character");
        skeleton.startingAnimation = "idle0";
        character.AddComponent<Renderer>();
        MainCharacter mc = character.AddComponent<MainCharacter>();
        mc.IdleAni = Names("idle", HighestSpeed() + 1);
        mc.ShootAni = new string[] { "shoot_auto", "shoot_tap" };
        // One dunk animation per artifact, "dunk0" onwards.
        int dunkCount = Resources.Load<ArtifactConfig>("Config/ArtifactConfig").Record.Count;
        mc.DunkAni = Names("dunk", dunkCount);
        mc.AutoTapAni = "autotap";

        GameObject effect = Node("EffectManager");
        effect.transform.position = new Vector3(0, 2f, 0);
        Skeleton(effect, "Spine/Effect");
        effect.AddComponent<EffectManager>();
        Fan("FanLeft", -4.2f, RageType.Medium);
        Fan("FanRight", 4.2f, RageType.High);

        GameObject chest = Object.Instantiate(Resources.Load<GameObject>("Prefabs/FairyChest"));
        chest.name = "FairyChest";
        chest.transform.position = new Vector3(0, 5.5f, 0);

        DunkPreview preview = Add<DunkPreview>("DunkPreview");
        preview.mSkeletonAnimation = Skeleton(Node("Skeleton", preview.gameObject), "Spine/Character");
        preview.DunkAni = Names("dunk", dunkCount);
    }

    private static void BuildActionMenu(GameObject canvas)
    {
        ActionMenu menu = Add<ActionMenu>("ActionMenu", canvas);
        GameObject go = menu.gameObject;
        menu.BossTimerInfo = Add<BossTimer>("BossTimer", go);
        menu.EnterBoss = Add<Button>("EnterBoss", go);
        ButtonFX fx = menu.EnterBoss.gameObject.AddComponent<ButtonFX>();
        fx.RateTime = 2f;
        fx.Duration = 0.5f;
        Add<Image>("FadeImage", menu.EnterBoss.gameObject);
        Add<FightBossTutorial>("FightBossTutorial", menu.EnterBoss.gameObject);
        menu.ExitBoss = Add<Button>("ExitBoss", go);

        // The boss parts show only around a boss fight.
        menu.BossTimerInfo.gameObject.SetActive(false);
        menu.EnterBoss.gameObject.SetActive(false);
        menu.ExitBoss.gameObject.SetActive(false);
    }

    private static void BuildMainMenu(GameObject canvas)
    {
        MainMenu menu = Add<MainMenu>("MainMenu", canvas);
        GameObject go = menu.gameObject;

        // Each amount has its own parent, which the artifact tab hides.
        GameObject gold = Node("Gold", go);
        gold.transform.localPosition = new Vector3(-300, 880, 0);
        menu.GoldIcon = Add<Image>("GoldIcon", gold);
        menu.GoldAmount = Add<Text>("GoldAmount", gold);
        GameObject diamond = Node("Diamond", go);
        diamond.transform.localPosition = new Vector3(300, 880, 0);
        menu.DiamondIcon = Add<Image>("DiamondIcon", diamond);
        menu.DiamondAmount = Add<Text>("DiamondAmount", diamond);
        menu.FlyingCurrenyPrefab = Resources.Load<PooledObject>("Prefabs/FlyingCurrency");

        // One per ActionBoosterType 0..3.
        menu.BoostButton = new BoostButton[4];
        for (int i = 0; i < menu.BoostButton.Length; ++i)
        {
            menu.BoostButton[i] = Add<Button>("BoostButton" + i, go).gameObject.AddComponent<BoostButton>();
        }

        menu.BallButton = Tab("BallButton", go);
        menu.BoosterTabButton = Tab("BoosterTabButton", go);
        menu.ShopButton = Tab("ShopButton", go);
        menu.ArtifactButton = Tab("ArtifactButton", go);

        menu.BallTab = Add<BallTab>("BallTab", go);
        menu.BoosterTab = Add<BoosterTab>("BoosterTab", go);
        menu.ShopTab = BuildShopTab(go);
        menu.ArtifactTab = BuildArtifactTab(go);

        // No tab is open at the start.
        menu.BallTab.gameObject.SetActive(false);
        menu.BoosterTab.gameObject.SetActive(false);
        menu.ShopTab.gameObject.SetActive(false);
        menu.ArtifactTab.gameObject.SetActive(false);
    }

    private static ShopTab BuildShopTab(GameObject parent)
    {
        ShopTab tab = Add<ShopTab>("ShopTab", parent);
        GameObject go = tab.gameObject;
        tab.ShopTabContentHolder = Node("ShopTabContentHolder", go);

        // The store's rows: ShopManager.Init copies this template once per product.
        GameObject row = Node("IAPItem", go);
        row.SetActive(false);
        tab.ShopManager = Add<ShopManager>("ShopManager", go);
        tab.ShopManager.ItemPrefab = row.AddComponent<IAPItem>();
        tab.ShopManager.Container = tab.ShopTabContentHolder.transform;
        row.AddComponent<ShopTabContent>();

        Add<VipTabContent>("VipTabContent", go);
        return tab;
    }

    private static ArtifactTab BuildArtifactTab(GameObject parent)
    {
        ArtifactTab tab = Add<ArtifactTab>("ArtifactTab", parent);
        GameObject tropies = Node("Tropies", tab.gameObject);
        tab.Tropies = tropies.GetComponent<RectTransform>();
        // One trophy per prestige, up to the six the confirm popup names.
        tab.TropiesObj = new TropiesFX[6];
        for (int i = 0; i < tab.TropiesObj.Length; ++i)
        {
            tab.TropiesObj[i] = Add<TropiesFX>("Trophy" + i, tropies);
        }
        return tab;
    }

    /// <summary>
    /// MainCharacter.GetSpeed indexes IdleAni: the speed stat at its top level plus the idle
    /// speed bonus (artifact slot 8) of every artifact at its top level.
    /// </summary>
    private static int HighestSpeed()
    {
        MCConfig config = Resources.Load<MCConfig>("Config/MCConfig");
        float bonus = 0;
        foreach (ArtifactRecord record in Resources.Load<ArtifactConfig>("Config/ArtifactConfig").Record)
        {
            if (record.Buff[0].Type == ArtifactBonusType.IdleSpeedBonus)
            {
                bonus += record.Buff[0].BaseValue + record.Buff[0].IncrementPerLv * (record.MaxLevel - 1);
            }
        }
        return config.BaseSpeed + config.SpeedIncrementPerLv * (config.SpeedMaxLv - 1) + (int)bonus;
    }

    private static void Fan(string name, float x, RageType minRage)
    {
        FanEffect fan = Add<FanEffect>(name);
        fan.transform.position = new Vector3(x, -4.5f, 0);
        fan.EffectType = FanEffect.eFanEffect.Flash;
        fan.MinValue = minRage;
    }

    /// <summary>
    /// A bottom-bar button that opens a tab: TabButton beside the Button the menu listens to.
    /// </summary>
    private static TabButton Tab(string name, GameObject parent)
    {
        TabButton tab = Add<Button>(name, parent).gameObject.AddComponent<TabButton>();
        // The "new" badge starts hidden; the game shows it.
        tab.NewIcon = Add<Image>("NewIcon", tab.gameObject);
        tab.NewIcon.gameObject.SetActive(false);
        return tab;
    }

    private static SkeletonAnimation Skeleton(GameObject go, string data)
    {
        SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
        skeleton.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(data);
        return skeleton;
    }

    private static GameObject Node(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    private static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Blank sprites path0 .. path(count - 1) (no art files: each is a blank named sprite).
    /// </summary>
    private static Sprite[] Sprites(string path, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; ++i)
        {
            sprites[i] = Resources.Load<Sprite>(path + i);
        }
        return sprites;
    }

    private static string[] Names(string prefix, int count)
    {
        string[] names = new string[count];
        for (int i = 0; i < count; ++i)
        {
            names[i] = prefix + i;
        }
        return names;
    }
}

/*
 * Drives one shop item card. Init stores the config, fills in the icon, name and description, adds
 * the buy listener and shows the price for the item's currency. RefreshUI then adjusts the card to
 * the current ownership or trial state. OnBuy spends gold or diamonds and grants rewards through
 * PurchaseSuccess; for real-money items it either uses a free trial or hands off to the attached
 * IAPItem component. The store's localized price is read once and cached, and during a timed trial
 * a coroutine running on GameManager rewrites the price label as a countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AFramework;
using AFramework.UI;
using DunkMaster;
using SIS;
using UnityEngine.Purchasing;

public class ShopTabContent : UIBehaviour
{
    public Image IconImage;
    public Text NameText;
    public Text DescriptionText;
    public Button BuyButton;
    public Text BuyText;

    public Text GoldPrice;
    public Text DiamondPrice;
    public Text RealMoneyPrice;

    /// <summary>
    /// Set by Init, and RefreshUI returns early while it is null. Most logic reads
    /// ShopItemRewards[0] as the item's main reward.
    /// </summary>
    private ShopItemConfig mConfig;
    //Used for product that will never change price.
    private bool hasInitPrice = false;

    /// <summary>
    /// Holds the running countdown, so RefreshUI starts at most one; it is cleared when the
    /// countdown ends.
    /// </summary>
    private System.Collections.IEnumerator mTryBoosterCoundownThread;

    public ShopItemConfig MConfig { get => mConfig; set => mConfig = value; }

    /// <summary>
    /// Shown in the free-try label as a number of minutes.
    /// </summary>
    public const int FreeTryVIP = 1; //Minutes
    /// <summary>
    /// The paid-try label shows BuyTryVIP / 60, so 60 reads as 1 hour. The countdown also uses this
    /// value as its minute and second divisor.
    /// </summary>
    public const int BuyTryVIP = 60; //Minutes

    public void Init(ShopItemConfig _config)
    {
        MConfig = _config;
        IconImage.sprite = MConfig.Icon;
        NameText.text = MConfig.Name;
        // Description is a format string whose {0} gets the first reward's raw amount. RefreshUI
        // later rewrites it for gold rewards.
        DescriptionText.text = string.Format(MConfig.Description, MConfig.ShopItemRewards[0].RewardAmount);

        BuyButton.onClick.AddListener(OnBuy);

        // The default price layout is set before RefreshUI applies any state-specific overrides.
        SetPrice(MConfig.RequirementType, MConfig.RequirementValue);
        BuyText.text = "Buy";
        RefreshUI();
    }

    /// <summary>
    /// Turns the card into a restore button: the real-money price is hidden and OnRestore is added
    /// as a click listener.
    /// </summary>
    public void InitRestore()
    {
        BuyText.text = "Restore";
        RealMoneyPrice.gameObject.SetActive(false);
        BuyButton.onClick.AddListener(OnRestore);
    }

    /// <summary>
    /// Hides all three price labels, then shows only the one for the requirement type. Once
    /// hasInitPrice is set, a real-money label keeps the cached store price instead of the config
    /// text.
    /// </summary>
    private void SetPrice(ItemUnlockRequirement _type, string _priceText)
    {
        GoldPrice.gameObject.SetActive(false);
        DiamondPrice.gameObject.SetActive(false);
        RealMoneyPrice.gameObject.SetActive(false);

        switch (_type)
        {
            case ItemUnlockRequirement.Gold:
                GoldPrice.gameObject.SetActive(true);
                GoldPrice.text = _priceText;
                break;
            case ItemUnlockRequirement.Diamond:
                DiamondPrice.gameObject.SetActive(true);
                DiamondPrice.text = _priceText;
                break;
            case ItemUnlockRequirement.RealMoney:
                RealMoneyPrice.gameObject.SetActive(true);
                if (!hasInitPrice)
                {
                    RealMoneyPrice.text = _priceText;
                }
                BuyButton.image.sprite = SingletonMono<UIGlobalInfo>.instance.OrangeButtonSprite;
                break;
            default:
                Debug.LogError("[ERROR]Not support type " + _type);
                break;
        }
    }

    public void RefreshUI()
    {
        if (MConfig == null)
        {
            return;
        }

        // Gold rewards scale with the current level: RewardAmount 10 with EnemyReward 50 shows
        // 500, in display form.
        if (MConfig.ShopItemRewards[0].RewardType == ShopItemRewardType.Gold)
        {
            DescriptionText.text = string.Format(MConfig.Description, ((BigInteger)MConfig.ShopItemRewards[0].RewardAmount * SingletonMono<LevelManager>.instance.GetCurrentLevelConfig().EnemyReward).ToDisplayString(true));
        }

        switch (MConfig.ShopItemRewards[0].RewardType)
        {
            // An owned permanent booster switches the card to a disabled "Bought" state, with the
            // gold and diamond prices hidden.
            case ShopItemRewardType.ForeverBooster:
                BuyButton.image.sprite = SingletonMono<UIGlobalInfo>.instance.OrangeButtonSprite;
                if (Singleton<GameData>.instance.IsBoughtPermanentBooster((GameData.ForeverBoosterType)MConfig.ShopItemRewards[0].RewardAmount))
                {
                    GoldPrice.gameObject.SetActive(false);
                    DiamondPrice.gameObject.SetActive(false);
                    RealMoneyPrice.gameObject.SetActive(true);
                    RealMoneyPrice.text = "Bought";
                    BuyButton.interactable = false;
                    BuyText.gameObject.SetActive(false);
                }
                break;
            case ShopItemRewardType.Gold:
            case ShopItemRewardType.RandomBooster:
                SetPrice(MConfig.RequirementType, MConfig.RequirementValue);
                // For these reward types, buying is enabled only when current diamonds are at
                // least RequirementValue parsed as an int.
                BuyButton.interactable = (Singleton<GameData>.instance.GetCurrentDiamond() >= int.Parse(MConfig.RequirementValue));
                break;
            case ShopItemRewardType.TryForeverBooster:
                GameData.ForeverBoosterType boosterType = (GameData.ForeverBoosterType)MConfig.ShopItemRewards[0].RewardAmount;
                // A booster that is owned outright and not in a trial hides the whole card.
                if (Singleton<GameData>.instance.IsBoughtForeverBooster(boosterType) && !Singleton<GameData>.instance.IsTryingForeverBooster(boosterType))
                {
                    gameObject.SetActive(false);
                }
                else if (Singleton<GameData>.instance.IsTryingForeverBooster(boosterType))
                {
                    BuyButton.interactable = false;
                    BuyText.text = "Trying";
                    // The countdown is started on GameManager rather than on this card, so this
                    // card's active state does not stop it.
                    if (mTryBoosterCoundownThread == null)
                    {
                        mTryBoosterCoundownThread = CRUpdateTryCoundown();
                        SingletonMono<GameManager>.instance.StartCoroutine(mTryBoosterCoundownThread);
                    }
                }
                else if (Singleton<GameData>.instance.IsFreeTryRemain(boosterType))
                {
                    BuyButton.interactable = true;
                    BuyButton.image.sprite = SingletonMono<UIGlobalInfo>.instance.PurpleButtonSprite;
                    BuyText.text = "Try";
                    RealMoneyPrice.text = FreeTryVIP + " Minutes";
                }
                else
                {
                    BuyButton.interactable = true;
                    BuyButton.image.sprite = SingletonMono<UIGlobalInfo>.instance.OrangeButtonSprite;
                    // With BuyTryVIP at 60, this reads "Try 1hour".
                    BuyText.text = "Try " + BuyTryVIP / 60 + "hour";
                    RealMoneyPrice.text = MConfig.RequirementValue;
                }
                break;
            default:
                SetPrice(MConfig.RequirementType, MConfig.RequirementValue);
                break;
        }

        //Init realmoney price.
        if (IAPManager.controller != null)
        {
            // Store prices are looked up once. The first product whose id contains this card's
            // IAPItem productId supplies the localized price.
            if (!hasInitPrice)
            {
                //Get all product prices...
                Product[] _products = IAPManager.controller.products.all;

                if (_products.Length > 0 && GetComponent<IAPItem>())
                {
                    Product currentProduct = System.Array.Find(_products, (Product p) => { return p.definition.id.Contains(GetComponent<IAPItem>().productId); });

                    if (currentProduct != null)
                    {
                        RealMoneyPrice.text = currentProduct.metadata.localizedPriceString;
                        hasInitPrice = true;
                    }
                }
            }
        }

        // A button that cannot be pressed gets the main menu's grayscale material.
        BuyButton.image.material = (BuyButton.interactable) ? null : SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;
    }

    private void OnBuy()
    {
        SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);

        switch (MConfig.RequirementType)
        {
            case ItemUnlockRequirement.Gold:
                // Rewards are granted only when UseGold reports success.
                if (Singleton<GameData>.instance.UseGold(new BigInteger(MConfig.RequirementValue)))
                {
                    PurchaseSuccess();
                }
                break;
            case ItemUnlockRequirement.Diamond:
                if (Singleton<GameData>.instance.UseDiamond(int.Parse(MConfig.RequirementValue)))
                {
                    PurchaseSuccess();
                }
                else
                {
                    // A failed diamond purchase of a permanent booster pushes the IAP suggestion
                    // popup instead.
                    if (MConfig.ShopItemRewards[0].RewardType == ShopItemRewardType.ForeverBooster)
                    {
                        SingletonMono<PopupManager>.instance.Push("PopupSuggestIAP", null);
                    }
                }
                break;
            case ItemUnlockRequirement.RealMoney:
                // A trial item with a free try left uses up that try and adds BuyTryVIP to the
                // trial time without charging. Every other real-money item starts the IAPItem
                // purchase.
                if (MConfig.ShopItemRewards[0].RewardType == ShopItemRewardType.TryForeverBooster && Singleton<GameData>.instance.IsFreeTryRemain((GameData.ForeverBoosterType)MConfig.ShopItemRewards[0].RewardAmount))
                {
                    Singleton<GameData>.instance.UseFreeTry((GameData.ForeverBoosterType)MConfig.ShopItemRewards[0].RewardAmount);
                    Singleton<GameData>.instance.AddTryForeverBoosterTime((GameData.ForeverBoosterType)MConfig.ShopItemRewards[0].RewardAmount, BuyTryVIP);
                    Singleton<GameData>.instance.UseDiamond(0);
                }
                else
                {
                    GetComponent<IAPItem>().Purchase();
                }
                break;
            default:
                Debug.LogError("Not Support");
                break;
        }
    }

    private void OnRestore()
    {
        SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
        // Restore goes through the same IAPItem Purchase call as a normal buy.
        GetComponent<IAPItem>().Purchase();
    }

    /// <summary>
    /// Grants every reward in the config, not only the first one, and then refreshes the card.
    /// </summary>
    public void PurchaseSuccess()
    {
        foreach (ShopItemReward shopItemReward in MConfig.ShopItemRewards)
        {
            switch (shopItemReward.RewardType)
            {
                case ShopItemRewardType.Gold:
                    Singleton<GameData>.instance.AddGold(shopItemReward.RewardAmount * SingletonMono<LevelManager>.instance.GetCurrentLevelConfig().EnemyReward);
                    break;
                case ShopItemRewardType.Diamond:
                    Singleton<GameData>.instance.AddDiamond(shopItemReward.RewardAmount);
                    SingletonUI<MainMenu>.instance.AddRewardUIEffect(true, BuyButton.transform.position);
                    break;
                case ShopItemRewardType.ForeverBooster:
                    Singleton<GameData>.instance.BuyForeverBooster((GameData.ForeverBoosterType)shopItemReward.RewardAmount);
                    Singleton<GameData>.instance.UseDiamond(0);
                    break;
                case ShopItemRewardType.RandomBooster:
                    for (int i = 0; i < shopItemReward.RewardAmount; i++)
                    {
                        // Random.Range with int bounds excludes the upper bound, so each unit
                        // picks booster type 0 to 3 and pushes its own chest popup.
                        ActionBoosterType boosterType = (ActionBoosterType)Random.Range(0, 4);
                        SingletonMono<BoosterManager>.instance.BuyBooster(boosterType, ItemGainReason.Buy);
                        SingletonMono<PopupManager>.instance.Push("PopupOpenBoosterChest", boosterType);
                    }
                    break;
                case ShopItemRewardType.TryForeverBooster:
                    // A paid trial adds 3600 to the trial time.
                    Singleton<GameData>.instance.AddTryForeverBoosterTime((GameData.ForeverBoosterType)shopItemReward.RewardAmount, 3600);
                    break;
                default:
                    Debug.LogError("Unhandle shop reward");
                    break;
            }
        }

        RefreshUI();
    }

    /// <summary>
    /// Checks the remaining trial time at the end of each frame and writes it as hh:mm:ss until it
    /// reaches zero.
    /// </summary>
    private System.Collections.IEnumerator CRUpdateTryCoundown()
    {
        GameData.ForeverBoosterType boosterType = (GameData.ForeverBoosterType)MConfig.ShopItemRewards[0].RewardAmount;
        WaitForEndOfFrame waitTime = new WaitForEndOfFrame();
        while (Singleton<GameData>.instance.GetTryForeverBoosterRemainTime(boosterType) > 0)
        {
            int remainTime = Mathf.CeilToInt(Singleton<GameData>.instance.GetTryForeverBoosterRemainTime(boosterType));

            // BuyTryVIP (60) is the divisor here: 3725 gives 3725 / 3600 = 1, then 125 / 60 = 2,
            // then 3725 % 60 = 5, so the label reads 01:02:05.
            RealMoneyPrice.text = string.Format("{0:00}:{1:00}:{2:00}", remainTime / 3600, (remainTime % 3600) / (BuyTryVIP), remainTime % (BuyTryVIP));
            yield return waitTime;
        }

        // The handle is cleared before RefreshUI, so a still-active trial can start a new
        // countdown.
        mTryBoosterCoundownThread = null;
        RefreshUI();
    }
}

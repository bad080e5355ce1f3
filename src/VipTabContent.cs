/*
 * Drives the VIP shop card. Start finds the shop config with Id "VIP" and adds the listeners for
 * the free-try, paid-try and buy buttons. RefreshUI shows one of four states: owned, trial
 * running, free try available, or purchasable. Purchases go to the store by product id, and
 * PurchaseTryVIPSuccess or PurchaseForeverVIPSuccess grant trial time or permanent VIP and then
 * refresh. During a trial, a coroutine on this component counts down on the try price label and,
 * when the trial ends, suggests buying VIP if it is not owned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AFramework;
using AFramework.UI;
using DunkMaster;
using SIS;
using UnityEngine.Purchasing;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class VipTabContent : UIBehaviour
{
    public Button TryTempButton;
    public Button BuyButton;
    public Button TryButton;
    public Image Bought;
    public Text tryText;
    public Text RealTryMoneyPrice;
    public Text RealBuyMoneyPrice;
    /// <summary>
    /// If this is null, RefreshUI creates a new countdown; otherwise it passes the stored
    /// enumerator to StartCoroutine again.
    /// </summary>
    private System.Collections.IEnumerator mTryBoosterCoundownThread;
    #region VARIABLE
    private ShopItemConfig mConfig;
    /// <summary>
    /// Set once both store prices have been read. It is reset in the purchasable state so the
    /// prices are read again.
    /// </summary>
    private bool hasInitPrice;
    #endregion
    #region PROPERTIES
    public ShopItemConfig MConfig { get => mConfig; set => mConfig = value; }
    #endregion
    #region CONST
    public const int FreeTryVIP = 1; //Minutes
    /// <summary>
    /// The trial length in minutes. It is multiplied by 60 for the trial time and divided by 60 for
    /// the hour label.
    /// </summary>
    public static int BuyTryVIP = 60; //Minutes
    #endregion

    #region MONOBEHAVIOR METHODS
    private void Start()
    {
        TryTempButton.gameObject.AddComponent<TutorialButton>();
        ShopConfig shopConfig = SingletonMono<GameManager>.instance.ShopTabConfig;
        // Init runs only if the config has an entry with Id "VIP"; otherwise MConfig stays null.
        ShopItemConfig vipItem = shopConfig.Data.Find(config => config.Id == "VIP");
        if (vipItem != null)
        {
            Init(vipItem);
        }
        TryTempButton.onClick.AddListener(OnTryVIPPernamety);
        TryButton.onClick.AddListener(OnTryVIP);
        BuyButton.onClick.AddListener(OnBuyVIP);
    }
    #endregion

    #region OTHER METHODS
    public void Init(ShopItemConfig _config)
    {
        MConfig = _config;
        RefreshUI();
    }

    private void SetPrice(string tryMoney, string buyMoney)
    {
        RealTryMoneyPrice.text = tryMoney;
        RealBuyMoneyPrice.text = buyMoney;
    }

    public void RefreshUI()
    {
        // All state widgets are hidden first, so each branch shows only its own.
        TryTempButton.gameObject.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        TryButton.gameObject.SetActive(false);
        Bought.gameObject.SetActive(false);
        GameData.ForeverBoosterType boosterType = GameData.ForeverBoosterType.VIP;

        if (Singleton<GameData>.instance.IsBoughtForeverBooster(boosterType))
        {
            Bought.gameObject.SetActive(true);
            // The ad banner is hidden both for owners and during a trial.
            SingletonMono<AdsManager>.instance.HideBanner();
        }
        else if (Singleton<GameData>.instance.IsTryingForeverBooster(boosterType))
        {
            TryButton.interactable = false;
            tryText.text = "Trying";
            if (mTryBoosterCoundownThread == null)
            {
                mTryBoosterCoundownThread = CRUpdateTryCoundown();
                StartCoroutine(mTryBoosterCoundownThread);
            }
            else
            {
                StartCoroutine(mTryBoosterCoundownThread);
            }
            TryButton.gameObject.SetActive(true);
            BuyButton.gameObject.SetActive(true);
            SingletonMono<AdsManager>.instance.HideBanner();
        }
        else if (Singleton<GameData>.instance.IsFreeTryRemain(boosterType))
        {
            TryTempButton.gameObject.SetActive(true);
        }
        else
        {
            TryButton.interactable = true;
            tryText.text = "Try " + BuyTryVIP / 60 + "hour";
            TryButton.gameObject.SetActive(true);
            BuyButton.gameObject.SetActive(true);
            // Clearing the flag makes the price lookup below run again.
            hasInitPrice = false;
        }

        if (IAPManager.controller != null)
        {
            if (!hasInitPrice)
            {
                //Get all product prices...
                Product[] _products = IAPManager.controller.products.all;

                if (_products.Length > 0)
                {
                    // Prices are shown only when both the full and the try products are found by
                    // an id substring match.
                    Product curentBuyProduct = Array.Find(_products, (Product p) => { return p.definition.id.Contains("com.vipcardfull"); });
                    Product curentTryProduct = Array.Find(_products, (Product p) => { return p.definition.id.Contains("com.vipcardtry"); });

                    if (curentBuyProduct != null && curentTryProduct != null)
                    {
                        RealBuyMoneyPrice.text = curentBuyProduct.metadata.localizedPriceString;
                        RealTryMoneyPrice.text = curentTryProduct.metadata.localizedPriceString;
                        hasInitPrice = true;
                    }
                }
            }
        }

        // A non-interactable try button, as during a trial, gets the grayscale material.
        TryButton.image.material = (TryButton.interactable) ? null : SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;
    }

    void OnBuyVIP()
    {
        SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);

        // Only the store purchase starts here; the grant itself happens in
        // PurchaseForeverVIPSuccess.
        SIS.IAPManager.PurchaseProduct("com.vipcardfull");
    }

    void OnTryVIP()
    {
        SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
        SIS.IAPManager.PurchaseProduct("com.vipcardtry");
    }

    void OnTryVIPPernamety()
    {
        SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);

        // The booster type comes from MConfig's first reward, so this needs Init to have run.
        if (Singleton<GameData>.instance.IsFreeTryRemain((GameData.ForeverBoosterType)MConfig.ShopItemRewards[0].RewardAmount))
        {
            Singleton<GameData>.instance.UseFreeTry((GameData.ForeverBoosterType)MConfig.ShopItemRewards[0].RewardAmount);
            // FreeTryVIP * 60 adds 60 to the trial time, while a paid try adds BuyTryVIP * 60 =
            // 3600.
            Singleton<GameData>.instance.AddTryForeverBoosterTime((GameData.ForeverBoosterType)MConfig.ShopItemRewards[0].RewardAmount, FreeTryVIP * 60);
            Singleton<GameData>.instance.UseDiamond(0);
        }

        RefreshUI();
    }

    public void PurchaseTryVIPSuccess()
    {
        Singleton<GameData>.instance.AddTryForeverBoosterTime(GameData.ForeverBoosterType.VIP, (BuyTryVIP * 60));
        RefreshUI();
    }

    public void PurchaseForeverVIPSuccess()
    {
        Singleton<GameData>.instance.BuyForeverBooster(GameData.ForeverBoosterType.VIP);
        Singleton<GameData>.instance.UseDiamond(0);
        RefreshUI();
    }

    public void CheckRestore()
    {
        // Permanent VIP is granted again only when "com.vipcardfull" is in the purchase list, is a
        // known shop item and has no upgrades. The confirmation popup is pushed in every case.
        List<string> all = DBManager.GetAllPurchased();
        string preBought = all.Find(item => item.CompareTo("com.vipcardfull") == 0);
        if (preBought != null)
        {
            ShopManager sm = ShopManager.GetInstance();
            if (sm.IAPItems.ContainsKey(preBought))
            {
                var upgrade = IAPManager.GetIAPUpgrades(preBought);
                if (upgrade.Count == 0)
                {
                    PurchaseForeverVIPSuccess();
                }
            }
        }

        SingletonMono<PopupManager>.instance.Push("PopupOK", "Restore", "All item has been restored!");
    }

    private System.Collections.IEnumerator CRUpdateTryCoundown()
    {
        GameData.ForeverBoosterType boosterType = GameData.ForeverBoosterType.VIP;
        WaitForEndOfFrame waitTime = new WaitForEndOfFrame();
        while (Singleton<GameData>.instance.GetTryForeverBoosterRemainTime(boosterType) > 0)
        {
            int remainTime = Mathf.CeilToInt(Singleton<GameData>.instance.GetTryForeverBoosterRemainTime(boosterType));

            // A value of 3725 gives 01:02:05.
            RealTryMoneyPrice.text = string.Format("{0:00}:{1:00}:{2:00}", remainTime / 3600, (remainTime % 3600) / 60, remainTime % 60);
            yield return waitTime;
        }

        //Suggest buying VIP when the trial ends
        if (!Singleton<GameData>.instance.IsBoughtPermanentBooster(boosterType))
        {
            SingletonMono<PopupManager>.instance.WaitTutorialPush("PopupBuyVIP", null);
        }

        // The handle is cleared before RefreshUI, so the next trial starts a fresh countdown.
        mTryBoosterCoundownThread = null;
        RefreshUI();
    }
    #endregion
}

/*
 * Offers a booster chest in exchange for watching a rewarded video. Init must run with the booster
 * type as its first parameter, because the ad button's listener from Awake reads that stored type
 * once the video ends. A video that ends with no error grants the booster and pushes the
 * chest-opening popup. Any other result, or the Skip button, just closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using AFramework;
using DG.Tweening;
using DunkMaster;

public class PopupAdsBooster : PopupBase
{
    public Button AdsButton;
    public Button SkipButton;
    public Image ChestIcon;
    public GameObject ScaleEffectHolder;
    public Image AdsImage;

    /// <summary>
    /// Set from initParams[0] in Init. It is also used as the index into BoosterSprites for the
    /// chest icon.
    /// </summary>
    private ActionBoosterType AdsBooster;

    void Awake()
    {
        AdsButton.onClick.AddListener(() =>
        {
            // The video is requested only when both the internet check and the ads check pass.
            if (SingletonMono<GameManager>.instance.CheckInternet(true) && SingletonMono<GameManager>.instance.CheckAds(true))
            {
                SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);

                SingletonMono<AdsManager>.instance.ShowVideo((result) =>
                {
                    if (result == AdsManager.AdsVideoEndError.None)
                    {
                        // Stops coroutines on this popup before it closes and grants the reward.
                        StopAllCoroutines();

                        Pop();
                        SingletonMono<BoosterManager>.instance.BuyBooster(AdsBooster, ItemGainReason.Ads);
                        SingletonMono<PopupManager>.instance.Push("PopupOpenBoosterChest", AdsBooster);
                    }
                    else
                    {
                        Pop();
                    }
                });
            }
        });

        SkipButton.onClick.AddListener(() =>
        {
            SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
        });
    }

    public override void Init(params object[] initParams)
    {
        base.Init(initParams);
        AdsBooster = (ActionBoosterType)initParams[0];

        // The content starts at zero scale and grows to full size over 0.3 s, after a 1 s delay.
        ScaleEffectHolder.transform.localScale = Vector3.zero;
        ScaleEffectHolder.transform.DOScale(1, 0.3f).SetDelay(1);

        // Players who own VIP or are in a VIP trial see the VIP sprite on the ad image.
        if (Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.VIP) || Singleton<GameData>.instance.IsTryingForeverBooster(GameData.ForeverBoosterType.VIP))
        {
            AdsImage.sprite = SingletonMono<UIGlobalInfo>.instance.VIPSprite;
        }
        ChestIcon.sprite = SingletonMono<BoosterManager>.instance.BoosterSprites[(int)AdsBooster];
    }
}

/*
 * Offers the current level's boss reward in gold, either taken for free or multiplied by watching
 * a video ad. Both paths credit the gold, close the popup and play the reward effect from the
 * money icon. The free path may then show an interstitial ad to players without VIP.
 */
using UnityEngine;
using UnityEngine.UI;
using DunkMaster;
using AFramework;

public class PopupOpenSmallChest : PopupBase
{
    public Button AdsButton;
    public Button FreeButton;
    public Text RewardText;
    public Image MoneyImage;
    public Image AdsImage;

    private BigInteger mReward;

    public override void Init(object[] initParams)
    {
        base.Init(initParams);

        mReward = SingletonMono<LevelManager>.instance.GetCurrentLevelConfig().BossReward;
        RewardText.text = string.Format("You have earned {0}", mReward.ToDisplayString(true));

        // VIP players, whether they bought it or are on a trial, see the VIP sprite on the ad
        // button instead of the ad icon.
        if (Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.VIP) || Singleton<GameData>.instance.IsTryingForeverBooster(GameData.ForeverBoosterType.VIP))
        {
            AdsImage.sprite = SingletonMono<UIGlobalInfo>.instance.VIPSprite;
        }

        AdsButton.onClick.AddListener(() =>
        {
            // Nothing happens unless both the internet check and the ads check pass.
            if (SingletonMono<GameManager>.instance.CheckInternet(true) && SingletonMono<GameManager>.instance.CheckAds(true))
            {
                SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                SingletonMono<AdsManager>.instance.ShowVideo((result) =>
                {
                    // A finished video pays mReward times sAdsMutilReward. Any other result still
                    // pays the plain reward, so a failed ad still gives the base amount.
                    if (result == AdsManager.AdsVideoEndError.None)
                    {
                        Singleton<GameData>.instance.AddGold(mReward * GameManager.sAdsMutilReward);
                        Pop();
                    }
                    else
                    {
                        Singleton<GameData>.instance.AddGold(mReward);
                        Pop();
                    }

                    SingletonUI<MainMenu>.instance.AddRewardUIEffect(false, MoneyImage.transform.position);
                });
            }
        });

        FreeButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Singleton<GameData>.instance.AddGold(mReward);
            Pop();
            SingletonUI<MainMenu>.instance.AddRewardUIEffect(false, MoneyImage.transform.position);

            // VIP players stop here after being paid, so they get no interstitial.
            if (Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.VIP) || Singleton<GameData>.instance.IsTryingForeverBooster(GameData.ForeverBoosterType.VIP))
            {
                return;
            }

            long elapsedTicks = System.DateTime.UtcNow.Ticks - SingletonMono<AdsManager>.instance.GetLastTimeViewAds();
            System.TimeSpan elapsedSpan = new System.TimeSpan(elapsedTicks);

            // An interstitial is shown only when the ad manager reports one is available.
            if (SingletonMono<AdsManager>.instance.IsInterstitialAvaiable())
            {
                SingletonMono<AdsManager>.instance.ShowInterstitial();
            }
        });
    }
}

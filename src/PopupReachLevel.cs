/*
 * Congratulates the player on reaching a level and offers a big chest. Before boosters unlock, the
 * chest is free and tied to a tutorial; otherwise it costs a video ad, and a skip button appears.
 * Button handlers are wired once in Awake, while Init sets up the look each time the popup is
 * shown. Opening the chest closes this popup and pushes PopupOpenBigChest.
 */
using UnityEngine;
using UnityEngine.UI;
using DunkMaster;
using DG.Tweening;
using AFramework;

public class PopupReachLevel : PopupBase
{
    public Text TitleText;
    public Button AdsButton;
    public Button SkipButton;
    public Image AdsIcon;
    public Transform SkipButtonHolder;

    private void Awake()
    {
        AdsButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);

            // While boosters are still locked, the chest opens with no ad.
            if (!SingletonMono<BoosterManager>.instance.IsBoosterUnlocked())
            {
                Pop();
                PopupManager.instance.Push("PopupOpenBigChest");
            }
            else
            {
                if (SingletonMono<GameManager>.instance.CheckInternet(true) && SingletonMono<GameManager>.instance.CheckAds(true))
                {
                    SingletonMono<AdsManager>.instance.ShowVideo((result) =>
                    {
                        // Only a finished video opens the chest; any other result leaves this
                        // popup open.
                        if (result == AdsManager.AdsVideoEndError.None)
                        {
                            Pop();
                            PopupManager.instance.Push("PopupOpenBigChest");
                        }
                    });
                }
            }
        });

        SkipButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
            
            if (Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.VIP) || Singleton<GameData>.instance.IsTryingForeverBooster(GameData.ForeverBoosterType.VIP))
            {
                return;
            }

            long elapsedTicks = System.DateTime.UtcNow.Ticks - SingletonMono<AdsManager>.instance.GetLastTimeViewAds();
            System.TimeSpan elapsedSpan = new System.TimeSpan(elapsedTicks);

            // Non-VIP players see an interstitial only if at least 180 s have passed since the
            // last ad. For example, 200 s shows one and 120 s does not.
            if (elapsedSpan.TotalSeconds >= 180)
            {
                if (SingletonMono<AdsManager>.instance.IsInterstitialAvaiable())
                {
                    SingletonMono<AdsManager>.instance.ShowInterstitial();
                }
            }
        });
    }

    public override void Init(object[] initParams)
    {
        base.Init(initParams);
        // initParams[0] is the level, so 12 gives "LEVEL 12 REACHED".
        TitleText.text = string.Format("LEVEL {0} REACHED", initParams[0]);
        // The skip button starts hidden, and only the last branch below grows it into view, after
        // a 1 s delay.
        SkipButtonHolder.localScale = Vector3.zero;

        if (Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.VIP) || Singleton<GameData>.instance.IsTryingForeverBooster(GameData.ForeverBoosterType.VIP))
        {
            AdsIcon.sprite = SingletonMono<UIGlobalInfo>.instance.VIPSprite;
        }
        else if (!SingletonMono<BoosterManager>.instance.IsBoosterUnlocked())
        {
            // In the free layout the ad icon and skip button are hidden, and the label is centered
            // and given its own text.
            AdsIcon.gameObject.SetActive(false);
            (AdsIcon.transform.parent as RectTransform).anchoredPosition = Vector2.zero;
            AdsIcon.transform.parent.GetComponent<Text>().text = "FREE THIS TIME";
            SkipButton.gameObject.SetActive(false);

            AdsButton.gameObject.AddComponent<TutorialButton>();
            // Locked until the FreeBigChest tutorial reports completion through its callback.
            AdsButton.interactable = false;

            SingletonMono<TutorialManager>.instance.TriggerTutorial((int)TutorialType.FreeBigChest, () =>
            {
                AdsButton.interactable = true;
            });
        }
        else
        {
            SkipButtonHolder.DOScale(1f, 0.3f).SetDelay(1f);
        }
    }
}

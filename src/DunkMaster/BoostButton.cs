/*
 * Drives one booster button. A click spends a held booster if any remain, and otherwise opens an
 * ad popup for that booster type. Update runs every frame once BoosterManager is inited and
 * boosters are unlocked, switching between a countdown, a remaining count and a watch-ad icon, and
 * swapping that icon for a VIP sprite. A button disabled after use becomes pressable again in the
 * first frame where the booster's remaining time is zero.
 */
using AFramework;
using AFramework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace DunkMaster
{
    public class BoostButton : UIBehaviour
    {
        public Text TimeText;
        public Text AmountText;
        public Image WatchAdsImage;

        private Sprite AdsSprite;

        private ActionBoosterType mType;
        private Button mButton;

        private void Awake()
        {
            // Keeps the icon's starting sprite so Update can put it back after showing the VIP
            // sprite.
            AdsSprite = WatchAdsImage.sprite;
        }

        public void InitUI(ActionBoosterType type)
        {
            mType = type;
            mButton = GetComponent<Button>();
            mButton.onClick.AddListener(() =>
            {
                SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                // Uses a held booster and disables the button; Update re-enables it only once the
                // booster's remaining time is back to zero.
                if (SingletonMono<BoosterManager>.instance.GetBoosterRemain(mType) > 0)
                {
                    SingletonMono<BoosterManager>.instance.UseBooster(mType);
                    mButton.interactable = false;
                }
                else if(SingletonMono<GameManager>.instance.CheckInternet(true) && SingletonMono<GameManager>.instance.CheckAds(true))
                {
                    SingletonMono<PopupManager>.instance.Push("PopupAdsBooster", mType);
                }
            });

            if (!SingletonMono<BoosterManager>.instance.IsBoosterUnlocked())
            {
                mButton.interactable = false;
                // While boosters are locked, the button is made fully transparent and its labels
                // are hidden; Update sets the color back to white after unlock.
                mButton.image.color = new Color(1, 1, 1, 0);
                TimeText.gameObject.SetActive(false);
                AmountText.gameObject.SetActive(false);
                WatchAdsImage.gameObject.SetActive(false);
            }
        }

        private void Update()
        {
            if(!SingletonMono<BoosterManager>.instance.Inited)
            {
                return;
            }

            if(!SingletonMono<BoosterManager>.instance.IsBoosterUnlocked())
            {
                return;
            }

            if(SingletonMono<BoosterManager>.instance.IsBoosterUnlocked())
            {
                mButton.image.color = Color.white;
            }

            if(Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.VIP) ||
                Singleton<GameData>.instance.IsTryingForeverBooster(GameData.ForeverBoosterType.VIP))
            {
                WatchAdsImage.sprite = SingletonMono<UIGlobalInfo>.instance.VIPSprite;
            }
            else
            {
                WatchAdsImage.sprite = AdsSprite;
            }

            // A running booster shows only its countdown and leaves interactable as it is, so a
            // button disabled by a click stays disabled.
            var remainTime = SingletonMono<BoosterManager>.instance.BoosterRemainTime(mType);
            if(remainTime > 0)
            {
                TimeText.gameObject.SetActive(true);
                AmountText.gameObject.SetActive(false);
                WatchAdsImage.gameObject.SetActive(false);
                TimeText.text = Utility.TimeFormat(remainTime);
            }
            else
            {
                TimeText.gameObject.SetActive(false);
                mButton.interactable = true;
                // For example, 3 remaining shows x3; at 0 the watch-ad icon is shown instead and a
                // click takes the ad path.
                AmountText.text = string.Format("x{0}", SingletonMono<BoosterManager>.instance.GetBoosterRemain(mType));
                if(SingletonMono<BoosterManager>.instance.GetBoosterRemain(mType) > 0)
                {
                    AmountText.gameObject.SetActive(true);
                    WatchAdsImage.gameObject.SetActive(false);
                }
                else
                {
                    AmountText.gameObject.SetActive(false);
                    WatchAdsImage.gameObject.SetActive(true);
                }
            }
        }
    }
}

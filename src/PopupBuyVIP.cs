using UnityEngine.UI;
using DunkMaster;
using AFramework;

/// <summary>
/// Offered when the VIP trial ends: buy VIP for real money, or close.
/// </summary>
public class PopupBuyVIP : PopupBase
{
    public Button BuyButton;
    public Button CloseButton;

    private void Awake()
    {
        BuyButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            // Only starts the purchase; the IAP listener grants VIP when it succeeds.
            SIS.IAPManager.PurchaseProduct("com.vipcardfull");
        });

        CloseButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
        });
    }
}

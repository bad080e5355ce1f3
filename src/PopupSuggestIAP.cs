/*
 * Offers the chest in-app purchase and shows its localized store price once the store has loaded.
 * Buying starts the purchase and leaves the popup open; closing only closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using AFramework;

public class PopupSuggestIAP : PopupBase
{
    public Text DescriptionText;
    public Image IconImage;
    public Button BuyButton;
    public Text MoneyBuyText;
    public Button CloseButton;
    public Text AmountText;

    public override void Init(object[] initParams)
    {
        base.Init(initParams);

        // If there is no controller, no products or no matching product, the price text keeps
        // whatever the scene set.
        if (SIS.IAPManager.controller != null)
        {
            var products = SIS.IAPManager.controller.products.all;
            if (products.Length > 0)
            {
                // Takes the first product whose id contains the chest id, not only an exact match.
                var product = System.Array.Find(products, (Product p) =>
                {
                    return p.definition.id.Contains("com.chest");
                });

                if (product != null)
                {
                    MoneyBuyText.text = product.metadata.localizedPriceString;
                }
            }
        }

        CloseButton.onClick.AddListener(() =>
        {
            SingletonMono<DunkMaster.SoundManager>.instance.PlaySFX(DunkMaster.SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
        });

        BuyButton.onClick.AddListener(() =>
        {
            SingletonMono<DunkMaster.SoundManager>.instance.PlaySFX(DunkMaster.SoundManager.SOUND_SFX.SFX_BTN);
            SIS.IAPManager.PurchaseProduct("com.chest");
        });
    }
}

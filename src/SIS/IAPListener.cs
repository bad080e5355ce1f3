/*
 * Reacts to store purchase events and shop selection events once Init has subscribed its handlers
 * to the static events on IAPManager and ShopManager. On success it looks up the product
 * definition and the shop's UI item for the id, and marks non-consumables as purchased. It then
 * either lets an active shop tab handle the result or grants chest rewards or VIP status directly
 * in game data. Every successful purchase is logged as a GameAnalytics design event. When a UI
 * item exists, the purchase is also logged to Facebook with the store's localized price and
 * currency. Failures are shown as a shop message, and selections are only logged in debug mode.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using GameAnalyticsSDK;
using AFramework;
using DunkMaster;

namespace SIS
{
    /**
	 * Demonstrates how to subscribe to the SIS Purchase events.
	 */
    public class IAPListener : MonoBehaviour
    {
        // Call from a component's Start() method.  The component must
        // be enabled in the editor.  If the component is disabled, Start()
        // is never called.
        public void Init()
        {
            // Subscribe to purchase events.
            IAPManager.purchaseSucceededEvent += HandleSuccessfulPurchase;
            // Handlers are added with +=, so each extra call to Init subscribes them again and
            // they then run once more per event.
            IAPManager.purchaseFailedEvent += HandleFailedPurchase;

            // Subscribe to Shop select events.
            ShopManager.itemSelectedEvent += HandleSelectedItem;
            ShopManager.itemDeselectedEvent += HandleDeselectedItem;
        }

        /**
		 * Purchase was made.
		 */
        public void HandleSuccessfulPurchase(string id)
        {
            if (IAPManager.isDebug)
            {
                Debug.Log("HandleSuccessfulPurchase: " + id);
            }

            // Either lookup may come back null: iop is the product definition, and iap is the
            // shop's UI item, fetched only when a ShopManager instance exists.
            IAPObject iop = IAPManager.GetIAPObject(id);
            IAPItem iap = null;
            if (ShopManager.GetInstance())
            {
                iap = ShopManager.GetIAPItem(id);
            }

            // Consumables keep their price tag because they can be bought again; only
            // non-consumables with both lookups found are marked purchased.
            if (iap != null && iop != null && iop.type != ProductType.Consumable)
            {
                // Turn off the price tag.
                iap.Purchased(true);
            }

            // With a UI item, an active ShopTabContent on the same object handles the result.
            // Otherwise, or with no UI item at all, HandleBuyCustomItem grants the reward by id.
            if (iap)
            {
                var shopTabContent = iap.GetComponent<ShopTabContent>();
                if (shopTabContent && shopTabContent.gameObject.activeSelf)
                {
                    // The restore id only triggers a VIP restore check, and only when a
                    // VipTabContent exists in the scene.
                    if (id == "restore")
                    {
                        if (GameObject.FindObjectOfType<VipTabContent>() != null)
                        {
                            GameObject.FindObjectOfType<VipTabContent>().CheckRestore();
                        }
                    }
                    else
                    {
                        shopTabContent.PurchaseSuccess();
                        // After the tab handles a chest purchase, any open chest suggestion popup
                        // is also closed with its reward effect.
                        if (id == "com.chest")
                        {
                            CloseSuggestPopup();
                        }
                    }
                }
                else
                {
                    HandleBuyCustomItem(id);
                }

            }
            else
            {
                HandleBuyCustomItem(id);
            }

            // Runs for every successful id, whichever branch handled it; for example, id com.chest
            // logs the design event "IAP com.chest" with value 1.
            string iapEventName = "IAP " + id;
            GameAnalytics.NewDesignEvent(iapEventName, 1);

            if (iap)
            {
                var productList = IAPManager.controller.products.all;
                // Finds the first store product whose id contains the item's productId, a
                // substring match rather than equality, so a longer id embedding it also matches.
                var targetProduct = System.Array.Find(productList, p => p.definition.id.Contains(iap.productId));
                if (targetProduct != null)
                {
                    // localizedPrice is a decimal and is narrowed to float for the Facebook call.
                    Facebook.Unity.FB.LogPurchase((float)targetProduct.metadata.localizedPrice, targetProduct.metadata.isoCurrencyCode);
                }
            }


        }

        // The chest suggestion, when it is open, shows the reward and closes.
        void CloseSuggestPopup()
        {
            // GetComponentInChildren skips inactive objects by default, so a hidden popup is not
            // found and nothing happens.
            PopupSuggestIAP suggestPopup = SingletonMono<PopupManager>.instance.GetComponentInChildren<PopupSuggestIAP>();
            if (suggestPopup)
            {
                MainMenu.instance.AddRewardUIEffect(true, suggestPopup.transform.position, null);
                suggestPopup.Pop();
            }
        }

        void HandleBuyCustomItem(string id)
        {
            switch (id)
            {
                case "com.chest":
                    var shop = SingletonMono<GameManager>.instance.ShopTabConfig;
                    // Chest rewards come from the seventh entry (index 6) of the shop tab config
                    // data.
                    var config = shop.Data[6];

                    foreach (var reward in config.ShopItemRewards)
                    {
                        switch (reward.RewardType)
                        {
                            case ShopItemRewardType.Gold:
                                // Gold scales with the current level's enemy reward; for example,
                                // RewardAmount 10 with EnemyReward 5 adds 50 gold.
                                Singleton<GameData>.instance.AddGold(reward.RewardAmount * SingletonMono<LevelManager>.instance.GetCurrentLevelConfig().EnemyReward);
                                break;
                            case ShopItemRewardType.Diamond:
                                Singleton<GameData>.instance.AddDiamond(reward.RewardAmount);
                                // The popup is closed inside the loop on each diamond reward, not
                                // once after all rewards are granted.
                                CloseSuggestPopup();
                                break;
                            default:
                                // Any other reward type is logged as an error and skipped, while
                                // the remaining rewards still apply.
                                Debug.LogError("Unhandle shop reward");
                                break;
                        }
                    }

                    break;
                case "com.vipcardfull":
                    // An open VipTabContent applies the purchase itself; otherwise the local
                    // method writes to game data. Both paths hide the banner.
                    if (GameObject.FindObjectOfType<VipTabContent>())
                    {
                        GameObject.FindObjectOfType<VipTabContent>().PurchaseForeverVIPSuccess();
                        SingletonMono<AdsManager>.instance.HideBanner();
                    }
                    else
                    {
                        PurchaseForeverVIPSuccess();
                        SingletonMono<AdsManager>.instance.HideBanner();
                    }
                    break;
                case "com.vipcardtry":
                    if (GameObject.FindObjectOfType<VipTabContent>())
                    {
                        GameObject.FindObjectOfType<VipTabContent>().PurchaseTryVIPSuccess();
                        SingletonMono<AdsManager>.instance.HideBanner();
                    }
                    else
                    {
                        PurchaseTryVIPSuccess();
                        SingletonMono<AdsManager>.instance.HideBanner();
                    }
                    break;




                default:
                    break;
            }
        }

        void PurchaseTryVIPSuccess()
        {
            // The trial duration passed is VipTabContent.BuyTryVIP times 60; for example, a value
            // of 30 passes 1800.
            Singleton<GameData>.instance.AddTryForeverBoosterTime(GameData.ForeverBoosterType.VIP, VipTabContent.BuyTryVIP * 60);
        }

        void PurchaseForeverVIPSuccess()
        {
            Singleton<GameData>.instance.BuyForeverBooster(GameData.ForeverBoosterType.VIP);
            Singleton<GameData>.instance.UseDiamond(0);
        }

        private void ShowMessage(string text)
        {
            // Shows text through the shop only when a ShopManager instance exists.
            if (ShopManager.GetInstance())
            {
                ShopManager.ShowMessage(text);
            }
        }

        /**
		 * Purchased failed.
		 */
        void HandleFailedPurchase(string error)
        {

            // Without a ShopManager instance, the failure text is not shown anywhere.
            if (ShopManager.GetInstance())
            {
                ShopManager.ShowMessage(error);
            }

        }

        /**
		 * A IAPItem was selected
		 */
        void HandleSelectedItem(string id)
        {
            // Selection and deselection events only produce log output, and only while debug mode
            // is on.
            if (IAPManager.isDebug)
            {
                Debug.Log("Selected: " + id);
            }
        }
        /**
		 * A IAPItem was deselected
		 */
        void HandleDeselectedItem(string id)
        {
            if (IAPManager.isDebug)
            {
                Debug.Log("Deselected: " + id);
            }
        }

    }

}

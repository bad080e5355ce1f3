// Stand-in for Simple IAP System shop components (SIS.ShopManager, IAPItem): one row per catalogue product.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SIS
{
    /// <summary>
    /// Init makes one row per catalogue product: a copy of ItemPrefab under Container, named after
    /// the product id, with its IAPItem's productId set. ShowMessage prints the text and keeps it.
    /// </summary>
    public class ShopManager : MonoBehaviour
    {
        public IAPItem ItemPrefab;
        public Transform Container;

        public Dictionary<string, IAPItem> IAPItems = new Dictionary<string, IAPItem>();

        public static event Action<string> itemSelectedEvent;
        public static event Action<string> itemDeselectedEvent;

        private static ShopManager sInstance;

        static ShopManager()
        {
            EngineHost.Resetting += () =>
            {
                sInstance = null;
                itemSelectedEvent = null;
                itemDeselectedEvent = null;
                LastMessage = null;
            };
        }

        /// <summary>The last text given to ShowMessage.</summary>
        public static string LastMessage { get; private set; }

        public static ShopManager GetInstance()
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType<ShopManager>();
            }
            return sInstance;
        }

        public static IAPItem GetIAPItem(string id)
        {
            ShopManager shop = GetInstance();
            IAPItem item;
            if (shop != null && shop.IAPItems.TryGetValue(id, out item))
            {
                return item;
            }
            return null;
        }

        public static void ShowMessage(string text)
        {
            LastMessage = text;
            Console.WriteLine("Shop message: " + text);
        }

        public void Init()
        {
            sInstance = this;
            foreach (IAPObject obj in IAPManager.GetAllIAPObjects())
            {
                if (IAPItems.ContainsKey(obj.id))
                {
                    continue;
                }
                IAPItem item = Instantiate(ItemPrefab, Container);
                item.gameObject.name = obj.id;
                item.productId = obj.id;
                item.gameObject.SetActive(true);
                IAPItems[obj.id] = item;
            }
        }
    }

    /// <summary>A shop row's product: Purchase starts the purchase, Purchased marks it bought.</summary>
    public class IAPItem : MonoBehaviour
    {
        public string productId;

        public bool IsPurchased { get; private set; }

        public void Purchase()
        {
            IAPManager.PurchaseProduct(productId);
        }

        public void Purchased(bool state)
        {
            IsPurchased = state;
        }
    }
}

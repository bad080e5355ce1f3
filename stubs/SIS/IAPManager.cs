// Stand-in for Simple IAP System billing (SIS.IAPManager, IAPObject, DBManager): catalogue from Resources, purchases answer unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.Purchasing;

namespace SIS
{
    /// <summary>One product of the catalogue (src/Resources/IAPSettings.json).</summary>
    [Serializable]
    public class IAPObject
    {
        public string id;
        public ProductType type;
        public string title;
        public string description;
        public string price;
    }

    /// <summary>
    /// Billing without a store. The catalogue is read from the TextAsset "IAPSettings":
    /// {"groups": [{"id": "...", "name": "...", "items": [{"id": "com.chest", "type": "Consumable",
    /// "title": "...", "description": "...", "price": "$1.99"}]}]}.
    /// A purchase answers unpaid (purchaseFailedEvent with a message) unless a test has called
    /// SetPaidForTest(true); "restore" needs no payment and always succeeds. Everything goes back
    /// to unpaid, with no listeners, when the engine host resets the world.
    /// </summary>
    public static class IAPManager
    {
        private class Catalogue
        {
            public List<IAPGroup> groups = new List<IAPGroup>();
        }

        private class StoreController : IStoreController
        {
            public ProductCollection products { get; set; }
        }

        public static bool isDebug = false;

        public static event Action<string> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;

        private static List<IAPObject> sObjects;
        private static StoreController sController;
        private static bool sPaidForTest;

        static IAPManager()
        {
            EngineHost.Resetting += () =>
            {
                sObjects = null;
                sController = null;
                sPaidForTest = false;
                purchaseSucceededEvent = null;
                purchaseFailedEvent = null;
            };
        }

        /// <summary>
        /// The stand-in's own test hook (not part of SIS): true makes purchases succeed as if paid.
        /// </summary>
        public static void SetPaidForTest(bool paid)
        {
            sPaidForTest = paid;
        }

        /// <summary>The store's products (all catalogue items except "restore"), with prices in USD.</summary>
        public static IStoreController controller
        {
            get
            {
                if (sController == null)
                {
                    List<Product> products = new List<Product>();
                    foreach (IAPObject obj in GetAllIAPObjects())
                    {
                        if (obj.id != "restore")
                        {
                            products.Add(new Product(new ProductDefinition(obj.id, obj.type), new ProductMetadata(obj.price, ParsePrice(obj.price), "USD")));
                        }
                    }
                    sController = new StoreController { products = new ProductCollection(products.ToArray()) };
                }
                return sController;
            }
        }

        /// <summary>Every catalogue item, group by group.</summary>
        public static List<IAPObject> GetAllIAPObjects()
        {
            if (sObjects == null)
            {
                sObjects = new List<IAPObject>();
                TextAsset asset = Resources.Load<TextAsset>("IAPSettings");
                if (asset != null)
                {
                    JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
                    options.Converters.Add(new JsonStringEnumConverter());
                    Catalogue catalogue = JsonSerializer.Deserialize<Catalogue>(asset.text, options);
                    foreach (IAPGroup group in catalogue.groups)
                    {
                        sObjects.AddRange(group.items);
                    }
                }
            }
            return sObjects;
        }

        public static IAPObject GetIAPObject(string id)
        {
            return GetAllIAPObjects().Find(o => o.id == id);
        }

        /// <summary>No product has upgrades here.</summary>
        public static List<string> GetIAPUpgrades(string productId)
        {
            return new List<string>();
        }

        public static void PurchaseProduct(string productId)
        {
            IAPObject obj = GetIAPObject(productId);
            if (obj == null)
            {
                Fail(productId, "Product " + productId + " is not in the catalogue.");
                return;
            }
            if (productId != "restore" && !sPaidForTest)
            {
                Fail(productId, "Purchase of " + obj.title + " failed: no store is available.");
                return;
            }
            if (obj.type != ProductType.Consumable && productId != "restore")
            {
                DBManager.AddPurchased(productId);
            }
            Console.WriteLine("IAP: " + productId + " purchased");
            if (purchaseSucceededEvent != null)
            {
                purchaseSucceededEvent(productId);
            }
        }

        private static void Fail(string productId, string message)
        {
            Console.WriteLine("IAP: " + productId + " not paid");
            if (purchaseFailedEvent != null)
            {
                purchaseFailedEvent(message);
            }
        }

        private static decimal ParsePrice(string price)
        {
            decimal value;
            string digits = (price ?? "").Trim('$', ' ');
            return decimal.TryParse(digits, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0m;
        }
    }

    /// <summary>Non-consumable purchases, kept one id a line in purchases.txt in the save folder.</summary>
    public static class DBManager
    {
        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "purchases.txt"); }
        }

        public static List<string> GetAllPurchased()
        {
            return File.Exists(FilePath) ? new List<string>(File.ReadAllLines(FilePath)) : new List<string>();
        }

        internal static void AddPurchased(string productId)
        {
            if (!GetAllPurchased().Contains(productId))
            {
                File.AppendAllLines(FilePath, new[] { productId });
            }
        }
    }
}

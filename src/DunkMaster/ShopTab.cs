/*
 * Builds the shop tab: it sizes the panel to the screen, fills it with item entries from the shop
 * config, then adopts the entries already under the content holder. It keeps all of them refreshed
 * when diamonds change or the tab is shown. InitUI runs once from Start, and UpdateUI works only
 * on the list that OverrideDataFromLocal fills.
 */
using AFramework;
using AFramework.UI;
using System;
using System.Collections.Generic;
using SIS;
using UnityEngine;
using UnityEngine.UI;

namespace DunkMaster
{
	public class ShopTab : UIBehaviour
	{
		public Button CloseButton;
		public ShopTabContent ShopItemPrefab;
		public GameObject ShopTabContentHolder;
		public ShopManager ShopManager;
        
		private List<ShopTabContent> mShopTabContentList = new List<ShopTabContent>();

		void Start()
		{
			InitUI();
		}

		public void InitUI()
		{
			// The height scales 900 by 0.5625 (9:16) over the aspect ratio, e.g.
			// 900 at 9:16 and 675 at 3:4.
			float aspect = (float)Screen.width / Screen.height;
			var size = GetComponent<RectTransform>().sizeDelta;
			size.y = 0.5625f / aspect * 900f;
			GetComponent<RectTransform>().sizeDelta = size;

            GameData.instance.EventOnDiamondChange			+= UpdateUI;

            CloseButton.onClick.AddListener(() =>
			{
				SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
				MainMenu.instance.SelectTab(MainMenu.TabIndex.None);
			});
			
			// Init content
			ShopConfig config = GameManager.instance.ShopTabConfig;
            // The last three config entries and any entry that needs real money get no generated
            // item here; with fewer than three entries the loop does not run.
            for (int i = 0; i < config.Data.Count - 3; ++i)
            {
                ShopItemConfig itemConfig = config.Data[i];

                if (itemConfig.RequirementType == ItemUnlockRequirement.RealMoney) continue;

                ShopTabContent item = Instantiate(ShopItemPrefab, ShopTabContentHolder.transform);
				item.gameObject.SetActive(true);
				item.Init(itemConfig);
			}
            ShopManager.gameObject.SetActive(true);
            ShopManager.Init();
			// The template is hidden only after all clones are made, so each clone is activated on
			// its own above.
			ShopItemPrefab.gameObject.SetActive(false);

			// Override daily, shopoffer
			OverrideDataFromLocal();

			UpdateUI();
		}

		/// <summary>
		/// Also refreshes each time the tab is shown; before InitUI has run, the list is still
		/// empty.
		/// </summary>
		void OnEnable()
		{
			UpdateUI();
		}

		// Override and init custom contents in ShopOffer
		private void OverrideDataFromLocal()
		{
			// Scans every child, both generated entries and any already in the holder. Only
			// children with an IAPItem and no config are set up here, and every child with a
			// ShopTabContent joins the refresh list.
			int childCount = ShopTabContentHolder.transform.childCount;

			ShopConfig config = GameManager.instance.ShopTabConfig;
			for (int i = 0; i < childCount; ++i)
			{
				ShopTabContent itemContent = ShopTabContentHolder.transform.GetChild(i).GetComponent<ShopTabContent>();
				IAPItem iapItem = ShopTabContentHolder.transform.GetChild(i).GetComponent<IAPItem>();

				if(iapItem && itemContent.MConfig == null)
				{
					// Product ids containing "vip" are hidden and left out of the refresh list.
					if(iapItem.productId.Contains("vip"))
					{
						iapItem.gameObject.SetActive(false);
						continue;
					}
					
					// Matches the product id against config Ids; an unmatched id other than
					// "restore" leaves its entry uninitialised but still in the list.
					ShopItemConfig itemConfig = config.Data.Find((ShopItemConfig entry) => { return entry.Id == iapItem.productId; });

					if(itemConfig != null)
					{
						itemContent.Init(itemConfig);
					}
					else if(iapItem.productId == "restore")
					{
						itemContent.InitRestore();
					}
				}

				if (itemContent)
				{
					mShopTabContentList.Add(itemContent);
				}
            }
		}
        
		private void UpdateUI()
		{			
			for(int i = 0; i < mShopTabContentList.Count; ++i)
			{
				mShopTabContentList[i].RefreshUI();
            }

            // A VipTabContent found anywhere in the scene is refreshed as well.
            if (FindObjectOfType<VipTabContent>())
            {
                FindObjectOfType<VipTabContent>().RefreshUI();
            }
		}
	}
}

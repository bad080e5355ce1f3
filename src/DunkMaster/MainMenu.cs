/*
 * Drives the main menu overlay: it wires the settings, achievement and four bottom-bar tab
 * buttons, keeps the diamond and gold counters and the ball tab's badge in step with GameData
 * events, and plays currency and upgrade effects. SelectTab is the one path that swaps tabs,
 * toggling the active tab's highlight and object through two arrays indexed by TabIndex and
 * telling GameManager when the menu opens or closes. Start must run before the effects are used,
 * since it fills the flying-currency pool and the static upgrade-effect cache.
 */
using AFramework;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DunkMaster
{
	public class MainMenu : SingletonUI<MainMenu>
	{
		/// <summary>
		/// Values double as indexes into mTabButtons and mTabs, and NUM is their length, so a new
		/// tab needs its own value below NUM and a matching slot in both arrays.
		/// </summary>
		public enum TabIndex
		{
			None = -1,
			BallTab = 0,
			BoosterTab = 1,
            ShopTab = 2,
			ArtifactTab = 3,

			NUM = 4,
		}


		public Button							SettingButton;
		public Button							AchievementButton;
        public Image                            AchievementNoti;

		public Image							DiamondIcon;
		public Text								DiamondAmount;

		public Image							GoldIcon;
		public Text								GoldAmount;

        public PooledObject FlyingCurrenyPrefab;
        public GameObject FlyingCurrencyUIPrefab;

		[Header("Boost")]
		public BoostButton[] BoostButton;

		[Header("Tab")]
		public BoosterTab						BoosterTab;
		public BallTab							BallTab;
        public ShopTab							ShopTab;
		public ArtifactTab						ArtifactTab;

		[Header("Bottom Bar")]
		public TabButton						BoosterTabButton;
		public TabButton						BallButton;
        public TabButton						ShopButton;
		public TabButton						ArtifactButton;

		[Header("GrayScale Material")]
		public Material							UIGrayScaleMaterial;

        [Header("Currency Icon Sprite")]
        public Sprite GoldIconSprite;
        public Sprite DiamondIconSprite;
        public Sprite MedalIconSprite;

		private TabButton[]						mTabButtons;
		private GameObject[]					mTabs;

		/// <summary>
		/// None means no tab is open, which is also the starting state.
		/// </summary>
		public TabIndex							CurrentTab			{ get { return mCurrentTab; } }
		private TabIndex						mCurrentTab			= TabIndex.None;

		void Start()
		{
			SettingButton.onClick.AddListener(() =>
			{
				SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);

                PopupManager.instance.Push("PopupSetting", null);
			});

			AchievementButton.onClick.AddListener(() =>
			{
                SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);

                PopupManager.instance.Push("PopupAchievement", null);
            });

			// Entries follow TabIndex order (Ball 0, Booster 1, Shop 2, Artifact 3) rather than
			// field order, because SelectTab indexes these arrays with the enum value.
			mTabButtons			= new TabButton[(int)TabIndex.NUM] { BallButton, BoosterTabButton, ShopButton, ArtifactButton };
			mTabs				= new GameObject[(int)TabIndex.NUM] { BallTab.gameObject, BoosterTab.gameObject, ShopTab.gameObject, ArtifactTab.gameObject };

			BoosterTabButton.GetComponent<Button>().onClick.AddListener(() => 
			{
                SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                SelectTab(TabIndex.BoosterTab);
			});

            ShopButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                SelectTab(TabIndex.ShopTab);
            });

            BallButton.GetComponent<Button>().onClick.AddListener(() =>
			{
                SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                SelectTab(TabIndex.BallTab);
			});


			ArtifactButton.GetComponent<Button>().onClick.AddListener(() =>
			{
                SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                SelectTab(TabIndex.ArtifactTab);
			});

			// All three currency events refresh the same counters and badge, and the direct call
			// fills them once at startup.
			GameData.instance.EventOnDiamondChange			+= UpdateGameDataUI;
			GameData.instance.EventOnGoldChange				+= UpdateGameDataUI;
			GameData.instance.EventOnArtifactCurrencyChange += UpdateGameDataUI;
			UpdateGameDataUI();

            // Prewarms 30 flying-currency objects for AddRewardEffect.
            ObjectPool.CachePool(FlyingCurrenyPrefab, 30);

			InitUpgradeEffect(8);
		}

		/// <summary>
		/// Booster button i is set up for ActionBoosterType value i, so the array order in the
		/// inspector must match that enum.
		/// </summary>
		public void InitBoosterUI()
		{
			for(int i = 0; i < BoostButton.Length; ++i)
				BoostButton[i].InitUI((ActionBoosterType)i);
		}

		public void SelectTab(TabIndex index)
		{
			// Picking the tab that is already open closes the menu through a recursive call with
			// None.
			if(index == mCurrentTab && index != TabIndex.None)
			{
				SelectTab(TabIndex.None);
				return;
			}
			else
			{
				if(mCurrentTab != TabIndex.None)
				{
					mTabButtons[(int)mCurrentTab].BGImage.enabled = false;
					mTabs[(int)mCurrentTab].SetActive(false);
				}
				else
				{
					// Going from no tab to a tab counts as opening the menu.
					GameManager.instance.OnShowMenu();
				}
				
				mCurrentTab = index;

				if(mCurrentTab != TabIndex.None)
				{
					mTabButtons[(int)mCurrentTab].BGImage.enabled = true;
					mTabs[(int)mCurrentTab].SetActive(true);
				}
			}

			if(mCurrentTab == TabIndex.None)
			{
				GameManager.instance.OnHideMenu();
			}

			// The diamond and gold counters hide only while the artifact tab is open.
			DiamondAmount.transform.parent.gameObject.SetActive(!(mCurrentTab == TabIndex.ArtifactTab));
			GoldAmount.transform.parent.gameObject.SetActive(!(mCurrentTab == TabIndex.ArtifactTab));

			CheckNotification();
		}

        void CheckNotification()
        {
            // While the ball tab is open, the badge keeps its last state.
            if (!BallTab.gameObject.activeSelf)
            {
                int next = BallSkinManager.instance.GetUnlockNum();
                // next is the first ball not yet unlocked; the badge shows when it is still at
                // level 0 and current gold covers its upgrade price, and is hidden otherwise.
                if (next < BallSkinManager.instance.GetMaxBall() &&
                    BallSkinManager.instance.GetBallLevel(next) == 0)
                {
                    BallButton.NewIcon.gameObject.SetActive(GameData.instance.GetCurrentGold() >= BallSkinManager.instance.GetBallUpgradePrice(next));
                }
                else
                {
                    BallButton.NewIcon.gameObject.SetActive(false);
                }
            }
        }


		////////////////////////////////////////////////
		public void UpdateGameDataUI()
		{
            DiamondAmount.text = GameData.instance.GetCurrentDiamond().ToDisplayString(true);
			GoldAmount.text = GameData.instance.GetCurrentGold().ToDisplayString(true);

            // update indicator
            CheckNotification();
		}



		#region Reward Effect
        /// <summary>
        /// Spawns ten UI copies of the currency icon that fly from _startPos to the matching
        /// counter, each on its own coroutine.
        /// </summary>
        public void AddRewardUIEffect(bool _isDiamond, Vector3 _startPos, Transform _parent = null)
        {
            for (int i = 0; i < 10; ++i)
            {
                StartCoroutine(CRAddDiamondGoldCollectEffectUI(_startPos, 0.6f, _isDiamond, _parent));
            }
        }

        IEnumerator CRAddDiamondGoldCollectEffectUI(Vector3 startPos, float duration, bool isDiamond, Transform _parent = null)
        {
            // A random delay of up to 0.4 s staggers the icons so they do not leave together.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.4f));

            Vector3 endPos = GoldIcon.transform.position;
            // A control point offset by up to 100 units each way bends every path differently;
            // with duration 0.6 and the 1 to 1.2 factor, each flight takes 0.6 to 0.72 s.
            Vector3 mediatePos = startPos + new Vector3(UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-100f, 100f), 0f);

            if (isDiamond)
            {
                endPos = DiamondIcon.transform.position;
            }

            Vector3[] path = new Vector3[] { startPos, mediatePos, endPos };

            // These clones are destroyed when their tween completes rather than pooled.
            GameObject go = Instantiate(isDiamond ? DiamondIcon.gameObject : GoldIcon.gameObject);

            // Centring the pivot and anchors with a 60x60 size keeps the clone's position at its
            // centre, whatever the copied icon's layout was.
            go.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            go.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            go.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60);

            if (_parent != null)
            {
                go.transform.SetParent(_parent, true);
            }
            else
            {
                // Without a parent, the clone goes beside this menu under the same parent.
                go.transform.SetParent(this.gameObject.transform.parent, true);
            }

            go.transform.position = startPos;
            go.transform.localScale = this.gameObject.transform.localScale * 1.1f;
            go.transform
              .DOPath(path, duration * UnityEngine.Random.Range(1f, 1.2f), PathType.CatmullRom)
			  .SetEase(Ease.Linear)
              .OnComplete(() => Destroy(go));
        }

		/// <summary>
		/// World-space version of AddRewardUIEffect that uses pooled sprites, numFX of them (10 by
		/// default).
		/// </summary>
		public void AddRewardEffect(bool _isDiamond, Vector3 _startPos, int numFX = 10)
		{
            for (int i = 0; i < numFX; ++i)
            {
                StartCoroutine(CRAddDiamondGoldCollectEffect(_startPos, 0.6f, _isDiamond));
            }
		}

		IEnumerator CRAddDiamondGoldCollectEffect(Vector3 startPos, float duration, bool isDiamond)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.4f));

			// The icon position is passed to ScreenToWorldPoint as a screen point, and z is then
			// fixed at -2 for both ends so the flight stays in one plane.
			Vector3 endPos = Camera.main.ScreenToWorldPoint(isDiamond ? DiamondIcon.transform.position : GoldIcon.transform.position);
			endPos.z = -2f;
			startPos.z = endPos.z;

            // The offset here is at most 2 units each way because this path is in world space.
            Vector3 mediatePos = startPos + new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f), 0f);

			Vector3[] path = new Vector3[] { startPos, mediatePos, endPos };

			// Objects come from the pool that Start prewarmed and go back to it when the tween
			// ends.
			PooledObject go = ObjectPool.GetPool(FlyingCurrenyPrefab).GetObject();
			go.GetComponent<SpriteRenderer>().sprite = isDiamond ? DiamondIcon.sprite : GoldIcon.sprite;
			go.transform.position = startPos;
			go.transform.localScale= new Vector3(1f, 1f, 0f) * 1.1f;
			go.transform
			  .DOPath(path, duration * UnityEngine.Random.Range(1f, 1.2f), PathType.CatmullRom)
			  .SetEase(Ease.InQuad)
			  .OnComplete(() => go.ReturnToPool());
		}
		#endregion

		#region Upgrade Effect
		
		/// <summary>
		/// Static, so the cache belongs to the most recent InitUpgradeEffect call; Start builds
		/// eight.
		/// </summary>
		private static GameObject[] sUpgradeEffects;
		private static GameObject 	sEffectHolder;

		/// <summary>
		/// Loads the upgrade effect from Resources and creates cacheNum inactive copies under this
		/// object.
		/// </summary>
		public void InitUpgradeEffect(int cacheNum)
		{
			sEffectHolder		= gameObject;
			GameObject obj		= Resources.Load<GameObject>("Prefabs/Effect/UpgradeEffectUI");
			
			sUpgradeEffects		= new GameObject[cacheNum];
			for(int i = 0; i < cacheNum; ++i)
			{
				sUpgradeEffects[i]							= UnityEngine.Object.Instantiate(obj, sEffectHolder.transform);
				sUpgradeEffects[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Uses the first inactive copy, and if all copies are playing nothing spawns;
		/// InitUpgradeEffect must have run first.
		/// </summary>
		public void SpawnUpgradeEffect(Vector3 positon)
		{
			for(int i = 0; i < sUpgradeEffects.Length; ++i)
			{
				if(sUpgradeEffects[i].gameObject.activeSelf == false)
				{
					GameObject	effectObj			= sUpgradeEffects[i];
					effectObj.SetActive(true);
					effectObj.transform.position	= positon;

					ParticleSystem	particle		= effectObj.GetComponent<ParticleSystem>();
					particle.Play();
					StartCoroutine(CRWaitParticleEffect(particle));
					break;
				}
			}
		}

		IEnumerator CRWaitParticleEffect(ParticleSystem _particleEffect)
		{
			// Deactivating the object after its particles stop frees the slot for
			// SpawnUpgradeEffect.
			yield return new WaitUntil(() => _particleEffect.isStopped);

			_particleEffect.gameObject.SetActive(false);
		}

		#endregion
	}
}

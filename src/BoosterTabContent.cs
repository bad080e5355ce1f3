/*
 * Shows one upgradeable player stat row in the booster tab, chosen by an ActionBoosterType. InitUI
 * fixes the type, name, currency icon and click handler, then fills in the texts that change and
 * the enable state. UpdateUI rewrites the level, description and price from MainCharacter, while
 * OnDiamondChange decides whether the upgrade button can be pressed by comparing diamonds with the
 * price. Both paths share mType and the button's interactable flag, but UpdateUI only reads that
 * flag to pick the material, so the enable state changes only when OnDiamondChange runs. The row
 * listens to GameData's diamond event from InitUI until OnDestroy removes the handler.
 */
using DunkMaster;
using AFramework;
using AFramework.UI;
using UnityEngine;
using UnityEngine.UI;

public class BoosterTabContent : UIBehaviour
{
    public Image IconImage;
    public Text LevelText;
    public Text NameText;

    public Text DescriptionText;
    public Button UpgradeButton;
    public Text UpgradeText;
    public Text PriceText;
    public Image CurrencyIconImage;

    /// <summary>
    /// Set once by InitUI and read by every switch below; before InitUI runs it holds the enum's
    /// default value.
    /// </summary>
    private ActionBoosterType mType;

    /// <summary>
    /// Call this once per row. Each call adds another click listener and another diamond-event
    /// subscription, so a second call would make one click run the upgrade twice. A type with no
    /// case in the switch gets only the icon, with no name, listener or upgrade label.
    /// </summary>
    public void InitUI(ActionBoosterType type)
    {
        mType = type;
        // The sprite collection is indexed by the enum's integer value, so it must have an entry
        // at that position or this throws.
        IconImage.sprite = SingletonMono<BoosterManager>.instance.BoosterSprites[(int)type];

        switch (mType)
        {
            case ActionBoosterType.MCAccuracy:
                NameText.text = "Player Accuracy";
                CurrencyIconImage.sprite = SingletonUI<MainMenu>.instance.DiamondIconSprite;

                // The click runs the upgrade, then UpdateUI, so the level, description and price
                // shown match the new level at once.
                UpgradeButton.onClick.AddListener(() =>
                {
                    SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                    SingletonMono<MainCharacter>.instance.UpgradeAccuracy();
                    SingletonUI<MainMenu>.instance.SpawnUpgradeEffect(UpgradeButton.transform.position);
                    UpdateUI();
                });

                UpgradeText.text = string.Format("Upgrade\n+{0}%", 2);
                // Only the accuracy row's button gets a TutorialButton component.
                UpgradeButton.gameObject.AddComponent<TutorialButton>();
                break;
            case ActionBoosterType.MCCrit:
                NameText.text = "Player Critical";
                CurrencyIconImage.sprite = SingletonUI<MainMenu>.instance.DiamondIconSprite;
                UpgradeButton.onClick.AddListener(() =>
                {
                    SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                    SingletonMono<MainCharacter>.instance.UpgradeCrit();
                    SingletonUI<MainMenu>.instance.SpawnUpgradeEffect(UpgradeButton.transform.position);
                    UpdateUI();
                });

                UpgradeText.text = string.Format("Upgrade\n+{0}%", 5);
                break;
            case ActionBoosterType.MCLucky:
                NameText.text = "Player Lucky";
                CurrencyIconImage.sprite = SingletonUI<MainMenu>.instance.DiamondIconSprite;
                UpgradeButton.onClick.AddListener(() =>
                {
                    SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                    SingletonMono<MainCharacter>.instance.UpgradeLucky();
                    SingletonUI<MainMenu>.instance.SpawnUpgradeEffect(UpgradeButton.transform.position);
                    UpdateUI();
                });

                UpgradeText.text = string.Format("Upgrade\n+{0}%", 5);
                break;
            case ActionBoosterType.MCSpeed:
                NameText.text = "Player Speed";
                CurrencyIconImage.sprite = SingletonUI<MainMenu>.instance.DiamondIconSprite;
                UpgradeButton.onClick.AddListener(() =>
                {
                    SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                    SingletonMono<MainCharacter>.instance.UpgradeSpeed();
                    SingletonUI<MainMenu>.instance.SpawnUpgradeEffect(UpgradeButton.transform.position);
                    UpdateUI();
                });
                // The speed label shows a plain +1 with no percent sign, unlike the other three.
                UpgradeText.text = string.Format("Upgrade\n+{0}", 1);
                break;
        }

        // UpdateUI fills the texts first. OnDiamondChange is then called directly so the button
        // state is right before any diamond change arrives.
        UpdateUI();

        Singleton<GameData>.instance.EventOnDiamondChange += OnDiamondChange;
        OnDiamondChange();
    }

    /// <summary>
    /// Reads everything fresh from MainCharacter on each call, so it can be run any time the stat
    /// level changes.
    /// </summary>
    public void UpdateUI()
    {
        switch (mType)
        {
            case ActionBoosterType.MCAccuracy:
                LevelText.text = string.Format("Level: {0}", SingletonMono<MainCharacter>.instance.GetAccuracyLv());
                DescriptionText.text = string.Format("A shoot have {0}% \ngo in basket", SingletonMono<MainCharacter>.instance.GetAccuracy());
                // haveIcon is true while a level remains to buy. For example, level 10 with max
                // level 10 gives false, which hides the currency icon and shows MAX LV instead of
                // a price. The later cases reuse the same local.
                var haveIcon = SingletonMono<MainCharacter>.instance.GetAccuracyLv() < SingletonMono<MainCharacter>.instance.GetAccuracyMaxLv();
                CurrencyIconImage.gameObject.SetActive(haveIcon);
                PriceText.text = haveIcon ? SingletonMono<MainCharacter>.instance.GetAccuracyUpgradePrice().ToDisplayString(true) : "MAX LV";
                break;
            case ActionBoosterType.MCCrit:
                LevelText.text = string.Format("Level: {0}", SingletonMono<MainCharacter>.instance.GetCritLv());
                DescriptionText.text = string.Format("A shoot have {0}% to make\n x{1}-{2} score", SingletonMono<MainCharacter>.instance.GetCritChance(), SingletonMono<MainCharacter>.instance.GetCritMin(), SingletonMono<MainCharacter>.instance.GetCritMax());
                haveIcon = SingletonMono<MainCharacter>.instance.GetCritLv() < SingletonMono<MainCharacter>.instance.GetCritMaxLv();
                CurrencyIconImage.gameObject.SetActive(haveIcon);
                PriceText.text = haveIcon ? SingletonMono<MainCharacter>.instance.GetUpgradeCritPrice().ToString() : "MAX LV";
                break;
            case ActionBoosterType.MCLucky:
                LevelText.text = string.Format("Level: {0}", SingletonMono<MainCharacter>.instance.GetLuckyLv());
                DescriptionText.text = string.Format("Player have {0}% chance\n to get x2 basket's reward", SingletonMono<MainCharacter>.instance.GetLuckyChance());
                haveIcon = SingletonMono<MainCharacter>.instance.GetLuckyLv() < SingletonMono<MainCharacter>.instance.GetLuckyMaxLv();
                CurrencyIconImage.gameObject.SetActive(haveIcon);
                PriceText.text = haveIcon ? SingletonMono<MainCharacter>.instance.GetLuckyUpgradePrice().ToString() : "MAX LV";
                break;
            case ActionBoosterType.MCSpeed:
                LevelText.text = string.Format("Level: {0}", SingletonMono<MainCharacter>.instance.GetSpeedLv());
                DescriptionText.text = "Player Idle Speed";
                haveIcon = SingletonMono<MainCharacter>.instance.GetSpeedLv() < SingletonMono<MainCharacter>.instance.GetSpeedMaxLv();
                CurrencyIconImage.gameObject.SetActive(haveIcon);
                PriceText.text = haveIcon ? SingletonMono<MainCharacter>.instance.GetSpeedUpgradePrice().ToString() : "MAX LV";
                break;
        }

        // This only reflects the interactable flag last set by OnDiamondChange; null puts back the
        // image's default material.
        UpgradeButton.image.material = UpgradeButton.interactable ? null : SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;
    }

    /// <summary>
    /// Enables the button only when the stat is below its max level and current diamonds cover the
    /// price. For example, 50 diamonds against a price of 60 disables the button and turns it gray.
    /// Runs on every diamond change and once from InitUI.
    /// </summary>
    private void OnDiamondChange()
    {
        switch (mType)
        {
            case ActionBoosterType.MCAccuracy:
                var haveLv = SingletonMono<MainCharacter>.instance.GetAccuracyLv() < SingletonMono<MainCharacter>.instance.GetAccuracyMaxLv();
                UpgradeButton.interactable = haveLv && Singleton<GameData>.instance.GetCurrentDiamond() >= SingletonMono<MainCharacter>.instance.GetAccuracyUpgradePrice();
                break;
            case ActionBoosterType.MCCrit:
                haveLv = SingletonMono<MainCharacter>.instance.GetCritLv() < SingletonMono<MainCharacter>.instance.GetCritMaxLv();
                UpgradeButton.interactable = haveLv && Singleton<GameData>.instance.GetCurrentDiamond() >= SingletonMono<MainCharacter>.instance.GetUpgradeCritPrice();
                break;
            case ActionBoosterType.MCLucky:
                haveLv = SingletonMono<MainCharacter>.instance.GetLuckyLv() < SingletonMono<MainCharacter>.instance.GetLuckyMaxLv();
                UpgradeButton.interactable = haveLv && Singleton<GameData>.instance.GetCurrentDiamond() >= SingletonMono<MainCharacter>.instance.GetLuckyUpgradePrice();
                break;
            case ActionBoosterType.MCSpeed:
                haveLv = SingletonMono<MainCharacter>.instance.GetSpeedLv() < SingletonMono<MainCharacter>.instance.GetSpeedMaxLv();
                UpgradeButton.interactable = haveLv && Singleton<GameData>.instance.GetCurrentDiamond() >= SingletonMono<MainCharacter>.instance.GetSpeedUpgradePrice();
                break;

        }

        UpgradeButton.image.material = UpgradeButton.interactable ? null : SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;
    }

    /// <summary>
    /// GameData is a singleton that outlives this row, so the handler must be removed here or the
    /// event would keep calling into a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        Singleton<GameData>.instance.EventOnDiamondChange -= OnDiamondChange;
    }
}

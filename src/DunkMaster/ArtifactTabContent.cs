/*
 * Shows one artifact row. InitUI copies the fixed parts from an ArtifactRecord and wires the
 * upgrade and preview buttons, UpdateUI redraws the text and price from ArtifactManager, and
 * OnCurrencyChange sets whether the button can be pressed. A level above zero makes the row an
 * upgrade paid in diamonds; level zero makes it an unlock paid in medals. OnCurrencyChange runs on
 * two GameData events, registered in InitUI and removed in OnDestroy.
 */
using AFramework;
using AFramework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace DunkMaster
{
    public class ArtifactTabContent : UIBehaviour 
    {
        public Image IconImage;
        public Image NewImage;
        public Text LevelText;
        public Text NameText;

        public Text DescriptionText;
        public Button UpgradeButton;
        public Text PriceText;
        public Text UpgradeText;
        public Image CurrencyImage;
        public Button PreviewButton;

        /// <summary>
        /// The artifact index taken from the record; every ArtifactManager lookup and both click
        /// handlers go through it.
        /// </summary>
        private int Index;

        public void InitUI(ArtifactRecord config)
        {
            Index = config.Index;
            IconImage.sprite = config.IconSprite;
            NameText.text = config.Name;
            UpgradeButton.onClick.AddListener(() =>
            {
                SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                Singleton<ArtifactManager>.instance.Upgrade(Index);
                SingletonUI<MainMenu>.instance.SpawnUpgradeEffect(UpgradeButton.transform.position);
                // Refreshes the whole artifact tab, not just this row. GetArtifactUnlockCost takes
                // no index, so the unlock price is shared by every locked row, and one unlock can
                // change what all of them show.
                SingletonUI<MainMenu>.instance.ArtifactTab.UpdateUI();
            });

            PreviewButton.onClick.AddListener(() =>
            {
                SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                SingletonUI<MainMenu>.instance.ArtifactTab.PreviewDunkSkill(Index);
            });

            UpdateUI();
            Singleton<GameData>.instance.EventOnArtifactCurrencyChange += OnCurrencyChange;
            Singleton<GameData>.instance.EventOnDiamondChange += OnCurrencyChange;
            OnCurrencyChange();
        }

        public void UpdateUI()
        {
            // The config description is a format string whose {0} gets the artifact value times
            // 100, so 0.15 becomes 15. Literal backslash-n pairs in the text are then turned into
            // real line breaks.
            DescriptionText.text = string.Format(Singleton<ArtifactManager>.instance.GetArtifactConfig(Index).Description, Singleton<ArtifactManager>.instance.GetArtifactValue(Index) * 100).Replace("\\n", "\n");
            LevelText.text = string.Format("Level: {0}", Singleton<ArtifactManager>.instance.GetArtifactLv(Index));
            UpgradeText.text = Singleton<ArtifactManager>.instance.GetArtifactLv(Index) > 0 ? "Upgrade" : "Unlock";
            if(Singleton<ArtifactManager>.instance.GetArtifactLv(Index) > 0)
            {
                UpgradeButton.image.sprite = SingletonMono<UIGlobalInfo>.instance.PurpleButtonSprite;
                CurrencyImage.sprite = SingletonUI<MainMenu>.instance.DiamondIconSprite;
                PriceText.text = Singleton<ArtifactManager>.instance.GetArtifactUpgradeCost(Index).ToString();
            }
            else
            {
                UpgradeButton.image.sprite = SingletonMono<UIGlobalInfo>.instance.OrangeButtonSprite;
                CurrencyImage.sprite = SingletonUI<MainMenu>.instance.MedalIconSprite;
                var unlockCost = Singleton<ArtifactManager>.instance.GetArtifactUnlockCost();
                // An unlock cost of 0 shows Free, and the button check then passes for any
                // non-negative medal count.
                PriceText.text = unlockCost == 0 ? "Free" : unlockCost.ToString();
            }

            // Run again so the enable state and gray material follow the level and price just
            // drawn.
            OnCurrencyChange();
        }

        private void OnCurrencyChange()
        {
            if (Singleton<ArtifactManager>.instance.GetArtifactLv(Index) > 0)
            {
                UpgradeButton.interactable = Singleton<GameData>.instance.GetCurrentDiamond() >= Singleton<ArtifactManager>.instance.GetArtifactUpgradeCost(Index);
                UpgradeButton.image.material = UpgradeButton.interactable ? null : SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;
            }
            else
            {
                UpgradeButton.interactable = Singleton<GameData>.instance.GetCurrentMedal() >= Singleton<ArtifactManager>.instance.GetArtifactUnlockCost();
                UpgradeButton.image.material = UpgradeButton.interactable ? null : SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;
            }
        }

        /// <summary>
        /// Removes both handlers, since GameData outlives the row and would otherwise call into it
        /// after it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            Singleton<GameData>.instance.EventOnArtifactCurrencyChange -= OnCurrencyChange;
            Singleton<GameData>.instance.EventOnDiamondChange -= OnCurrencyChange;
        }
    }
}

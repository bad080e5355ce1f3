/*
 * One ball row. InitUI stores the BallSkinData and wires an upgrade click paid in gold, and
 * UpdateUI fills in the damage, price, level and button state. InitUI sets no text besides the
 * name, so the row relies on UpdateUI being called afterwards, as BallTab does.
 */
using AFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace DunkMaster
{
    public class BallTabContent : AFramework.UI.UIBehaviour
    {
        public Image IconImage;
        public Button UpgradeButton;
        public Text UpgradePrice;
        public Text NameText;

        public Text DescriptionText;
        public Text LevelText;
        public Text UpgradeText;

        private int Index;

        private BallSkinData mData;

        public void InitUI(BallSkinData config)
        {
            Index = config.BallIndex;
            IconImage.sprite = SingletonMono<BallSkinManager>.instance.GetMcBallSprite(Index);
            mData = config;
            UpgradeButton.onClick.AddListener(() =>
            {
                // UseGold decides the purchase: the upgrade, sound and effect run only when it
                // returns true. The price is read before UpgradeBall runs.
                if (Singleton<GameData>.instance.UseGold(mData.GetPrice()))
                {
                    SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                    SingletonMono<BallSkinManager>.instance.UpgradeBall(Index);
                    SingletonUI<MainMenu>.instance.SpawnUpgradeEffect(UpgradeButton.transform.position);
                    UpdateUI();

                }
            });

            UpgradeButton.gameObject.AddComponent<EventTrigger>();
            UpgradeButton.gameObject.AddComponent<HoldButton>();


            NameText.text = config.Name;
        }

        public void UpdateUI()
        {

            DescriptionText.text = string.Format("Damage: {0}", mData.CurrentDamage.ToDisplayString(true));

            UpgradePrice.text = mData.GetPrice().ToDisplayString(true);
            UpgradeButton.image.sprite = SingletonMono<BallSkinManager>.instance.GetBallLevel(Index) > 0 ? SingletonMono<UIGlobalInfo>.instance.PurpleButtonSprite : SingletonMono<UIGlobalInfo>.instance.OrangeButtonSprite;
            // Both conditions must hold: enough gold, and an index no higher than GetUnlockNum.
            // With an unlock number of 2, rows 0 to 2 can be enabled while row 3 stays gray.
            UpgradeButton.interactable = mData.GetPrice() <= Singleton<GameData>.instance.GetCurrentGold() && Index <= SingletonMono<BallSkinManager>.instance.GetUnlockNum();
            UpgradeButton.image.material = UpgradeButton.interactable ? null : SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;
            LevelText.text = string.Format("Level: {0}", SingletonMono<BallSkinManager>.instance.GetBallLevel(Index));
            // Level 0 reads Unlock; otherwise the label shows the GetUpgradeScore value for this
            // index.
            UpgradeText.text = SingletonMono<BallSkinManager>.instance.GetBallLevel(Index) == 0 ? "Unlock" : string.Format("Upgrade\n+{0}", SingletonMono<BallSkinManager>.instance.GetUpgradeScore(Index).ToDisplayString(true));
        }
    }
}

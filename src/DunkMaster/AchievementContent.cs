/*
 * Draws one achievement row. InitUI binds the row to an AchievementRecord once and wires the claim
 * button. UpdateUI redraws the row from AchievementManager's progress for that record's Index. It
 * works out the highest level the current points have reached, then shows one of three states:
 * completed, every level reached but not all claimed, or progress toward the next level. It also
 * shows stars and a claim button that is enabled only while reached levels exceed claimed ones.
 */
using UnityEngine;
using UnityEngine.UI;
using AFramework;

namespace DunkMaster
{
    public class AchievementContent : AFramework.UI.UIBehaviour
    {
        public Image IconImage;
        public Image[] StarImage;
        public Text NameText, DescriptionText, CurrentText;
        public Image ProgressImage;
        public Button ClaimButton;
        public Text RewardText;

        AchievementIndex Index;
        AchievementRecord Config;

        public void InitUI(AchievementRecord config)
        {
            Config = config;
            Index = config.Index;
            IconImage.sprite = Resources.Load<Sprite>(config.IconPath);
            IconImage.preserveAspect = true;
            NameText.text = config.Name;

            // After the claim the row is redrawn, so stars, text and button state match the
            // manager's data.
            ClaimButton.onClick.AddListener(delegate
            {
                SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
                Singleton<AchievementManager>.instance.ClaimReward(Index);
                SingletonUI<MainMenu>.instance.AddRewardUIEffect(true, ClaimButton.transform.position, null);
                UpdateUI();
            });
        }

        public void UpdateUI()
        {
            AchievementManager.AchievementData data = Singleton<AchievementManager>.instance.GetAchievementData(Index);

            int currentLevel = data.ClaimedLevel;
            // Walks up from the claimed level and stops at the first unmet requirement. For
            // example, Requirement {10, 50, 100}, ClaimedLevel 1 and CurrentPoint 60 give
            // currentLevel 2. Requirement needs at least MaxLevel entries.
            for (int i = data.ClaimedLevel; i < Config.MaxLevel; i++)
            {
                if (data.CurrentPoint >= Config.Requirement[i])
                {
                    currentLevel = i + 1;
                    continue;
                }
                else break;
            }
            if (data.ClaimedLevel == Config.MaxLevel)
            {
                DescriptionText.text = "COMPLETE!";
                CurrentText.text = string.Format("{0}/{0}", Config.Requirement[Config.MaxLevel - 1]);
                ProgressImage.fillAmount = 1f;
                RewardText.gameObject.SetActive(false);
                ClaimButton.gameObject.SetActive(false);
            }
            else if (currentLevel == Config.MaxLevel)
            {
                // Every level is reached but not all are claimed, so the text shows the final
                // requirement as both the current and the target value.
                DescriptionText.text = string.Format(Config.Description, Config.Requirement[Config.MaxLevel - 1]);
                CurrentText.text = string.Format("{0}/{0}", Config.Requirement[Config.MaxLevel - 1]);
                long requirement = 0;
                if (currentLevel > 0) requirement = Config.Requirement[Config.MaxLevel - 2];
                ProgressImage.fillAmount = (float)(data.CurrentPoint - requirement) / (Config.Requirement[Config.MaxLevel - 1] - requirement);
                RewardText.text = string.Format("{0}", Config.Reward[data.ClaimedLevel].Amount);
            }
            else
            {
                DescriptionText.text = string.Format(Config.Description, Config.Requirement[currentLevel]);
                CurrentText.text = string.Format("{0}/{1}", data.CurrentPoint, Config.Requirement[currentLevel]);
                long requirement = 0;
                // The bar fills from the previous threshold, not from zero: with the example above
                // it is (60 - 50) / (100 - 50) = 0.2, and CurrentText reads 60/100.
                if (currentLevel > 0) requirement = Config.Requirement[currentLevel - 1];
                ProgressImage.fillAmount = (float)(data.CurrentPoint - requirement) / (Config.Requirement[currentLevel] - requirement);
                RewardText.text = string.Format("{0}", Config.Reward[data.ClaimedLevel].Amount);
            }
            
            for (int i = 0;i<StarImage.Length; i ++)
            {
                StarImage[i].gameObject.SetActive(currentLevel > i);
            }

            // Claimable only while some reached level is unclaimed; otherwise the button gets
            // MainMenu's grayscale material.
            ClaimButton.interactable = data.ClaimedLevel < currentLevel;
            ClaimButton.image.material = ClaimButton.interactable ? null : SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;
        }
    }
}

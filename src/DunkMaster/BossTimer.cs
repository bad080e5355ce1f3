/*
 * Boss countdown bar. OnEnable resets it to full with 30 s, or 60 s when the x2BossTime forever
 * booster is bought, and UpdateValue redraws the fill and the seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DunkMaster
{
    public class BossTimer : AFramework.UI.UIBehaviour
    {
        public Image TimerBarFill;
        public Text TimerText;

        void OnEnable()
        {
            TimerText.text = (30f * ((AFramework.Singleton<GameData>.instance.IsBoughtForeverBooster(GameData.ForeverBoosterType.x2BossTime) ? 2 : 1))).ToString();
            TimerBarFill.fillAmount = 1;
        }

        public void UpdateValue(float currentTime, float maxTime)
        {
            TimerBarFill.fillAmount = Mathf.Clamp01(currentTime / maxTime);
            // Negative time shows 0; otherwise one decimal is shown, e.g. 12.34 shows 12.3.
            if (currentTime < 0)
            {
                TimerText.text = "0";
            }
            else 
            {
                TimerText.text = currentTime.ToString("F1");
            }
        }
    }
}

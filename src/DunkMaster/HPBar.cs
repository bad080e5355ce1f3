/*
 * HP bar that displays maxHp minus the first argument, clamped to 0..maxHp: maxHp 100 and
 * currentHp 30 show 70/100 with the bar 0.7 full.
 */
using UnityEngine;
using UnityEngine.UI;
using AFramework;

namespace DunkMaster
{
	public class HPBar : AFramework.UI.UIBehaviour
    {
        public Image FillBar;
        public Text HPText;

        public void UpdateValue(BigInteger currentHp, BigInteger maxHp)
        {
            // Clamping keeps the text within 0..maxHp when currentHp is negative or above maxHp.
            BigInteger displayHP = maxHp - currentHp;
            if (displayHP < 0)
            {
                displayHP = 0;
            }
            if(displayHP > maxHp)
            {
                displayHP = maxHp;
            }
            FillBar.fillAmount = Mathf.Clamp01(displayHP.ToFloat() / maxHp.ToFloat());

            HPText.text = string.Format("{0}/{1}", displayHP.ToDisplayString(true), maxHp.ToDisplayString(true));
        }
    }
}

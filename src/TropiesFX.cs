/*
 * Spins two foreground images a full turn over 10 and 8 seconds on StartFX, and fades both out
 * over half a second on EndFX; StartFX only activates and rotates them, leaving their alpha as it
 * is.
 */
using AFramework.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TropiesFX : UIBehaviour
{
    public Image FX_FG_1;
    public Image FX_FG_2;

    public void StartFX()
    {
        FX_FG_1.gameObject.SetActive(true);
        FX_FG_2.gameObject.SetActive(true);
        FX_FG_1.transform.DOLocalRotate(new Vector3(0, 0, 360), 10, RotateMode.FastBeyond360);
        FX_FG_2.transform.DOLocalRotate(new Vector3(0, 0, 360), 8, RotateMode.FastBeyond360);
    }

    public void EndFX()
    {
        FX_FG_1.DOFade(0, 0.5f);
        FX_FG_2.DOFade(0, 0.5f);
    }
}

/*
 * While enabled, every RateTime seconds an interactable Button on this object pulses: it scales to
 * 1.15 and its child "FadeImage" fades to 0.8 alpha, each yoyoing back, so one pulse lasts
 * Duration.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class ButtonFX : MonoBehaviour
{
    public float RateTime, Duration;
    private IEnumerator CRFX()
    {
        while (true)
        {
            yield return new WaitForSeconds(RateTime);
            if(GetComponent<Button>().interactable)
            {
                transform.DOScale(1.15f, Duration / 2).SetLoops(2, LoopType.Yoyo);
                transform.Find("FadeImage").GetComponent<Image>().DOFade(0.8f, Duration / 2).SetLoops(2, LoopType.Yoyo);
            }
        }
    }

    void OnEnable()
    {
        StartCoroutine(CRFX());
    }
}

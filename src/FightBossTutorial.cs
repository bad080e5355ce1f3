/*
 * Shows a tutorial hint that bobs 50 units down and back every half second, once the screen has
 * stayed enabled for 60 seconds; each enable hides the hint and restarts the timer.
 */
using AFramework.UI;
using DG.Tweening;
using UnityEngine;

public class FightBossTutorial : UIBehaviour
{
    public GameObject TutorialImage;
    private float mTimer;

    private void Start()
    {
        TutorialImage.transform.DOLocalMoveY(TutorialImage.transform.localPosition.y - 50, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnEnable()
    {
        TutorialImage.SetActive(false);
        mTimer = 0;
    }

    private void Update()
    {
        if (TutorialImage.activeSelf)
            return;
        mTimer += Time.deltaTime;
        if (mTimer >= 60)
        {
            TutorialImage.SetActive(true);
        }
    }
}

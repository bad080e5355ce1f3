/*
 * Plays one of the listed dunk animations on a Spine skeleton as a preview. The skeleton slides
 * 0.2 units right over 0.2 seconds as each one starts, and OnDonePreviewCallback is called when it
 * completes. Start scales the object for the screen shape, records the rest position, hides the
 * object and hooks the Spine state events; PlayDunkAni snaps back to the rest position before
 * setting the animation.
 */
using System;
using AFramework;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class DunkPreview : SingletonMono<DunkPreview>
{
    public SkeletonAnimation mSkeletonAnimation;

    public Action OnDonePreviewCallback;

    [SpineAnimation]
    public string[] DunkAni;

    private Vector3 mInitPos;

    private void Start()
    {
        // For a width/height ratio of 0.75 or more (e.g. 768x1024) the scale is halved; from 0.625
        // up to 0.75 it is scaled by 0.8; narrower screens keep it unchanged.
        float ratio =    (float)Screen.width / Screen.height;
        if (ratio >= 0.75f)
        {
            gameObject.transform.localScale = gameObject.transform.localScale * 0.5f;
        }
        else if (ratio >= 0.625f)
        {
            gameObject.transform.localScale = gameObject.transform.localScale * 0.8f;
        }
        
        gameObject.SetActive(false);
        mInitPos = mSkeletonAnimation.transform.localPosition;
        mSkeletonAnimation.state.Complete += entry =>
        {
            if (Array.Exists(DunkAni, x => entry.animation.name == x))
            {
                if (OnDonePreviewCallback != null)
                {
                    OnDonePreviewCallback();
                }
            }
        };
        mSkeletonAnimation.state.Start += entry =>
        {
            if (Array.Exists(DunkAni, x => entry.animation.name == x))
            {
                Vector3 pos = mInitPos + new Vector3(0.2f, 0, 0);
                mSkeletonAnimation.transform.DOLocalMove(pos, 0.2f);
            }
        };
    }

    public void PlayDunkAni(int index)
    {
        mSkeletonAnimation.transform.localPosition = mInitPos;
        mSkeletonAnimation.state.SetAnimation(0, DunkAni[index], false);
    }
}

/*
 * Shows the booster passed as initParams[0] inside an opening animation and closes itself when
 * that animation's clip ends. Awake adds start and end events to the animator's clips, so the
 * animation calls back into this component.
 */
using System.Collections.Generic;
using DunkMaster;
using UnityEngine;
using UnityEngine.UI;
using AFramework;

public class PopupOpenBoosterChest : PopupBase
{
    public Image ItemImage;
    public Animator PopupAnimator;

    private void Awake()
    {
        foreach (var clip in PopupAnimator.runtimeAnimatorController.animationClips)
        {
            // Clips are shared assets and the cache is static, so each clip gets its events only
            // once, however many popups are created. Adding them again would fire the callbacks
            // twice.
            if (sAnimCache.Contains(clip))
            {
                continue;
            }

            sAnimCache.Add(clip);

            AnimationEvent startEvent = new AnimationEvent();
            startEvent.time = 0f;
            startEvent.functionName = "OnAnimationStart";
            startEvent.stringParameter = clip.name;

            AnimationEvent endEvent = new AnimationEvent();
            endEvent.time = clip.length;
            endEvent.functionName = "OnAnimationComplete";
            endEvent.stringParameter = clip.name;

            clip.AddEvent(startEvent);
            clip.AddEvent(endEvent);
        }
    }

    public override void Init(object[] initParams)
    {
        base.Init(initParams);
        ItemImage.sprite = SingletonMono<BoosterManager>.instance.BoosterSprites[(int)initParams[0]];
        PopupAnimator.Play(Animator.StringToHash("OpenSmallChest"));
    }

    /// <summary>
    /// Gives the start events a method to call; it does nothing.
    /// </summary>
    private void OnAnimationStart(string animationName)
    {
    }

    private void OnAnimationComplete(string animationName)
    {
        if (animationName == "OpenSmallChest")
        {
            Pop();
        }
    }

    private static List<AnimationClip> sAnimCache = new List<AnimationClip>();
}

/*
 * Grants the rewards of a big chest as soon as it opens, then plays a reveal. Init rolls one
 * reward per item slot and credits it at once as a booster, gold or diamonds. It fills in the
 * slot's sprite and amount, then plays a light flash built once in Awake. When the flash ends, a
 * coroutine starts the item animations one after another and grows the close button into view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DunkMaster;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using AFramework;

public class PopupOpenBigChest : PopupBase
{
    public Image LightEffect;
    public Animator[] ItemAnimator;
    public Image[] ItemImage;
    public Text[] ItemText;
    public Button CloseButton;
    public GameObject CloseButtonHolder;

    private Sequence mEffectSeq;

    private void Awake()
    {
        CloseButton.onClick.AddListener(Pop);

        mEffectSeq = DOTween.Sequence();
        // The light fades in and then out, 0.5 s each, and the coroutine starts only when both
        // fades are done.
        mEffectSeq.Append(LightEffect.DOFade(1f, 0.5f));
        mEffectSeq.Append(LightEffect.DOFade(0f, 0.5f));
        mEffectSeq.OnComplete(() =>
        {
            StartCoroutine(CREffect());
        });
    }

    public override void Init(object[] initParams)
    {
        base.Init(initParams);
        
        CloseButtonHolder.transform.localScale = Vector3.zero;

        Color lightColor = LightEffect.color;
        lightColor.a = 0f;
        LightEffect.color = lightColor;

        int numberItemReward = 4;
        // Read once: granting the first booster below unlocks boosters.
        bool boosterUnlocked = SingletonMono<BoosterManager>.instance.IsBoosterUnlocked();
        for (int i = 0; i < ItemImage.Length; i++)
        {
            // The int upper bound is exclusive, so rand is 0 to 5. Values 0–3 pick a booster type,
            // 4 gives gold and 5 gives diamonds, so 4 of 6 rolls give a booster.
            int rand = UnityEngine.Random.Range(0, numberItemReward + 1 + 1);

            if (!boosterUnlocked)
            {
                // Before boosters unlock, the slot index replaces the roll, so slots 0–3 give
                // boosters 0–3 in order.
                rand = i;
            }

            if (rand < numberItemReward)
            {
                ItemImage[i].sprite = SingletonMono<UIGlobalInfo>.instance.NormalBoosterRewardSprites[rand];
                SingletonMono<BoosterManager>.instance.BuyBooster((ActionBoosterType)rand, ItemGainReason.Event);
                ItemText[i].text = "x1";
            }
            else if (rand == numberItemReward)
            {
                ItemImage[i].sprite = SingletonMono<UIGlobalInfo>.instance.GoldRewardSprite;
                // For example, an enemy reward of 150 gives 3000 gold.
                BigInteger cash = SingletonMono<LevelManager>.instance.GetCurrentLevelConfig().EnemyReward * 20;
                Singleton<GameData>.instance.AddGold(cash);
                ItemText[i].text = cash.ToShortDisplayString();
            }
            else
            {
                ItemImage[i].sprite = SingletonMono<UIGlobalInfo>.instance.DiamondRewardSprite;
                Singleton<GameData>.instance.AddDiamond(5);
                ItemText[i].text = "5";
            }
        }

        mEffectSeq.Play();
    }

    private IEnumerator CREffect()
    {
        // The close button grows over 0.5 s after a 1 s delay, while the items appear 0.5 s apart.
        CloseButtonHolder.transform.DOScale(1f, 0.5f).SetDelay(1f);

        for (int i = 0; i < ItemAnimator.Length; i++)
        {
            ItemAnimator[i].Play("BigChestItemAppear");
            yield return new WaitForSeconds(0.5f);
        }
    }

    private static List<AnimationClip> sAnimCache = new List<AnimationClip>();
}

using UnityEngine.UI;
using DunkMaster;
using AFramework;

/// <summary>
/// Pushed before a boss from level 2: grants one action booster of a random type and shows it with
/// PopupOpenBoosterChest.
/// </summary>
public class PopupFreeBooster : PopupBase
{
    public Image BoosterImage;
    public Button CloseButton;

    private void Awake()
    {
        CloseButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
        });
    }

    public override void Init(object[] initParams)
    {
        base.Init(initParams);
        // Types 0..3 are the action boosters; the int Range excludes its max.
        ActionBoosterType type = (ActionBoosterType)UnityEngine.Random.Range(0, 4);
        SingletonMono<BoosterManager>.instance.BuyBooster(type, ItemGainReason.Event);
        BoosterImage.sprite = SingletonMono<BoosterManager>.instance.BoosterSprites[(int)type];
        SingletonMono<PopupManager>.instance.Push("PopupOpenBoosterChest", type);
    }
}

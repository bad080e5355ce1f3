using UnityEngine.UI;
using DunkMaster;
using AFramework;

/// <summary>
/// Offered after a failed boss: shows a boss booster not bought yet; Get opens the booster tab,
/// where forever boosters are sold.
/// </summary>
public class PopupBossFail : PopupBase
{
    public Image BoosterImage;
    public Button GetButton;
    public Button CloseButton;

    private void Awake()
    {
        GetButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
            SingletonUI<MainMenu>.instance.SelectTab(MainMenu.TabIndex.BoosterTab);
        });

        CloseButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
        });
    }

    /// <summary>
    /// initParams[0] is the GameData.ForeverBoosterType offered.
    /// </summary>
    public override void Init(object[] initParams)
    {
        base.Init(initParams);
        GameData.ForeverBoosterType type = (GameData.ForeverBoosterType)initParams[0];
        BoosterImage.sprite = SingletonMono<UIGlobalInfo>.instance.ForeverBoosterRewardSprites[(int)type];
    }
}

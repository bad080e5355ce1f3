/*
 * Settings popup with three toggles and a close button. Each toggle is first set to the stored
 * state without raising its event. It is then subscribed, so later clicks write the new state back
 * to SoundManager or GameData.
 */
using UnityEngine;
using UnityEngine.UI;
using DunkMaster;
using AFramework;
public class PopupSetting : PopupBase
{
    public Button CheatButton;
    public Button CloseButton;
    public ToggleButton SoundButton;
    public ToggleButton MusicButton;
    public ToggleButton VibrateButton;

    public override void Init(object[] initParams)
    {
        base.Init(initParams);
        CheatButton.onClick.AddListener(() =>
        {
            // The cheat button opens PopupCheat on top of this one.
            SingletonMono<PopupManager>.instance.Push("PopupCheat");
        });

        SoundButton.InitUI(SingletonMono<SoundManager>.instance.MusicState);
        SoundButton.OnToggleButtonChangeStatus += ((bool isActive) =>
        {
            SingletonMono<SoundManager>.instance.SetMusicState(isActive);
        });

        MusicButton.InitUI(SingletonMono<SoundManager>.instance.SFXState);
        MusicButton.OnToggleButtonChangeStatus += ((bool isActive) =>
        {
            SingletonMono<SoundManager>.instance.SetSFXState(isActive);
        });

        VibrateButton.InitUI(Singleton<GameData>.instance.IsEnableVibrate());
        VibrateButton.OnToggleButtonChangeStatus += ((bool isActive) =>
        {
            Singleton<GameData>.instance.SetVibrate(isActive);
        });

        // A threshold of 0 lets every pixel of the close button's image take clicks, transparent
        // ones included.
        CloseButton.image.alphaHitTestMinimumThreshold = 0.0f;

        CloseButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
        });
    }
}

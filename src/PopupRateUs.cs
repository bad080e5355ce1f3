/*
 * Asks the player to rate the game. The store button records that the player rated before opening
 * the store page, then closes; Later closes without recording anything.
 */
using UnityEngine;
using UnityEngine.UI;
using DunkMaster;
using AFramework;

public class PopupRateUs : PopupBase
{
    public Button StoreButton;
    public Button LaterButton;
    private const string StoreURL = "market://details?id=com.dravelia.idledunkmaster";

    public override void Init(object[] initParams)
    {
        base.Init(initParams);

        StoreButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);

            Singleton<GameData>.instance.SetRated(true);

            Application.OpenURL(StoreURL);

            Pop();
        });

        LaterButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
        });
    }
}

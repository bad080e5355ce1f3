using UnityEngine.UI;
using DunkMaster;
using AFramework;

/// <summary>
/// A title and a message; OK closes it. Pushed as "PopupOK" with (string title, string message).
/// </summary>
public class PopupOK : PopupBase
{
    public Text TitleText;
    public Text MessageText;
    public Button OKButton;

    private void Awake()
    {
        OKButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
        });
    }

    public override void Init(object[] initParams)
    {
        base.Init(initParams);
        TitleText.text = (string)initParams[0];
        MessageText.text = (string)initParams[1];
    }
}

/*
 * Popup that only closes on its button; the close listener is added once in Awake, and Init does
 * nothing beyond the base setup.
 */
using DunkMaster;
using UnityEngine;
using UnityEngine.UI;

public class PopupUnlockBall : PopupBase
{
    public Text TitleText;
    public Text DescriptionText;
    public Image ItemImage;
    public Button CloseButton;

    private void Awake()
    {
        CloseButton.onClick.AddListener(Pop);
    }

    public override void Init(object[] initParams)
    {
        base.Init(initParams);
    }
}

using UnityEngine.UI;
using DunkMaster;
using AFramework;

/// <summary>
/// Gold earned while away; Claim adds it.
/// </summary>
public class PopupOfflineGold : PopupBase
{
    public Text AmountText;
    public Button ClaimButton;

    private BigInteger mAmount;

    private void Awake()
    {
        ClaimButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Singleton<GameData>.instance.AddGold(mAmount);
            Pop();
        });
    }

    /// <summary>
    /// initParams[0] is the BigInteger amount.
    /// </summary>
    public override void Init(object[] initParams)
    {
        base.Init(initParams);
        mAmount = (BigInteger)initParams[0];
        AmountText.text = mAmount.ToDisplayString(true);
    }
}

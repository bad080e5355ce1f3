/*
 * Asks the player to confirm a prestige and shows how many medals it will give. The prestige
 * counter picks the layout: below 6 it shows the trophy and name for the current tier, and from 6
 * on it shows a version without a trophy. Confirming runs the prestige and closes the popup; the
 * close button only closes it.
 */
using DunkMaster;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AFramework;

public class PopupPrestigeConfirm : PopupBase
{
    public Sprite[] TropiesSprite;
    public GameObject TropiesGroup;
    public GameObject NoTropiesGroup;
    public Button PrestigeConfirmButton;
    public Button CloseButton;
    public Text NoTropiesAmountText;
    public Text TropiesAmountText;
    public Text TropiesText;
    public Image TropiesImage;

    /// <summary>
    /// Tier names are indexed by the prestige counter and match TropiesSprite. The counter is used
    /// as an index only while it is below 6, the length of this array.
    /// </summary>
    private static string[] sTropiesText = new string[]
    {
        "Youth",
        "School",
        "College",
        "League",
        "Pro",
        "National",
    };

    public override void Init(object[] initParams)
    {
        base.Init(initParams);
        TropiesAmountText.text = "x" + SingletonMono<GameManager>.instance.GetMedalWhenPrestige().ToString();
        NoTropiesAmountText.text = "x" + SingletonMono<GameManager>.instance.GetMedalWhenPrestige().ToString();

         TropiesGroup.SetActive(Singleton<GameData>.instance.GetPrestigeCounter() < 6);
         NoTropiesGroup.SetActive(Singleton<GameData>.instance.GetPrestigeCounter() >= 6);

        if (Singleton<GameData>.instance.GetPrestigeCounter() < 6)
        {
            // For example, a counter of 2 shows the third sprite and the name College.
            TropiesImage.sprite = TropiesSprite[Singleton<GameData>.instance.GetPrestigeCounter()];
            TropiesText.text = sTropiesText[Singleton<GameData>.instance.GetPrestigeCounter()];
            TropiesImage.preserveAspect = true;
        }

        PrestigeConfirmButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            SingletonMono<GameManager>.instance.Prestige();
            Pop();
        });

        CloseButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
        });
    }
}

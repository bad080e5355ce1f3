/*
 * On/off button that shows its off state with the main menu's grayscale material and reports each
 * click through OnToggleButtonChangeStatus.
 */
using UnityEngine;
using UnityEngine.UI;
using DunkMaster;
using DG.Tweening;
using AFramework;

public class ToggleButton : MonoBehaviour
{
    public Sprite ActiveSprite;
    public Sprite DeactiveSprite;

    [HideInInspector]
    public System.Action<bool> OnToggleButtonChangeStatus;

    /// <summary>
    /// Starts on. InitUI sets both this flag and the look without raising the event, so loading
    /// stored settings does not write them back.
    /// </summary>
    private bool mIsActive = true;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(DunkMaster.SoundManager.SOUND_SFX.SFX_BTN);
            mIsActive = !mIsActive;
            // A null material restores the image's normal look.
            GetComponent<Button>().image.material = mIsActive ? null : SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;

            if (OnToggleButtonChangeStatus != null)
            {
                OnToggleButtonChangeStatus(mIsActive);
            }
        });
    }

    public void InitUI(bool isActive)
    {
        mIsActive = isActive;
        GetComponent<Button>().image.material = mIsActive ? null : SingletonUI<MainMenu>.instance.UIGrayScaleMaterial;
    }
}

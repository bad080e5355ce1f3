/*
 * When the popup wakes, it wires five buttons. Each button plays the click effect first and then
 * does one thing: grants a fixed amount of gold, diamonds or medals, asks the level manager for
 * the level after its current one, or closes the popup through Pop. The listeners are added once
 * in Awake, so they last for the popup's lifetime, and every click acts again.
 */
using UnityEngine.UI;
using DunkMaster;
using AFramework;

/// <summary>
/// Test shortcuts: add gold, diamonds or medals, or move on to the next level.
/// </summary>
public class PopupCheat : PopupBase
{
    public Button AddGoldButton;
    public Button AddDiamondButton;
    public Button AddMedalButton;
    public Button NextLevelButton;
    public Button CloseButton;

    /// <summary>
    /// These amounts are added on every click, so five clicks on the gold button add 5,000,000
    /// gold.
    /// </summary>
    private const int CheatGold = 1000000;
    private const int CheatDiamond = 100;
    private const int CheatMedal = 10;

    private void Awake()
    {
        AddGoldButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Singleton<GameData>.instance.AddGold(CheatGold);
        });

        AddDiamondButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Singleton<GameData>.instance.AddDiamond(CheatDiamond);
        });

        AddMedalButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Singleton<GameData>.instance.AddMedal(CheatMedal);
        });

        NextLevelButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            // The level number is read at click time, so each click moves on one more level from
            // wherever the level manager stands now.
            SingletonMono<LevelManager>.instance.ChangeLevel(SingletonMono<LevelManager>.instance.GetCurrentLv() + 1);
        });

        CloseButton.onClick.AddListener(() =>
        {
            SingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.SFX_BTN);
            Pop();
        });
    }
}

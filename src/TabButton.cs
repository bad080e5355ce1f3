/*
 * Holds image references for a tab button: its background, icon and new-item marker.
 */
using UnityEngine;
using UnityEngine.UI;
using AFramework;
using AFramework.UI;

public class TabButton : UIBehaviour
{
    public Image BGImage;
    public Image Icon;
    public Image NewIcon;
}

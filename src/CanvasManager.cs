/*
 * Singleton holding the screen fade image and reporting the canvas RectTransform's size.
 */
using UnityEngine;
using UnityEngine.UI;
using AFramework;

public class CanvasManager : SingletonMono<CanvasManager>
{
    public Image FadeImage;
    public Vector2 GetSize()
    {
        return GetComponent<RectTransform>().sizeDelta;
    }
}

using UnityEngine;
using UnityEngine.EventSystems;

namespace AFramework
{
    /// <summary>
    /// Marks a button that ends the running tutorial when clicked. It listens for the pointer
    /// click itself, so a button that is not interactable still reports.
    /// </summary>
    public class TutorialButton : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            TutorialManager.instance.OnTutorialButtonClick();
        }
    }
}

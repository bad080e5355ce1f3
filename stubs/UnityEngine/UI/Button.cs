// Stand-in for Unity UI (UnityEngine.UI.Selectable, Button): plain C#, enough for the game's scripts to run.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        /// <summary>
        /// A disabled button ignores clicks (EngineHost.Click checks it).
        /// </summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// The Image on the same object, added when there is none.
        /// </summary>
        public Image image
        {
            get
            {
                Image img = GetComponent<Image>();
                if (img == null)
                {
                    img = gameObject.AddComponent<Image>();
                }
                return img;
            }
        }
    }

    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }
    }
}

// Stand-in for Unity UI (UnityEngine.UI.Graphic, Image, Text): plain C#, enough for the game's scripts to run.
namespace UnityEngine.UI
{
    /// <summary>
    /// Something drawn on the UI. Nothing is drawn here; the values are kept so the host can
    /// print what the screen shows.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = new Color(1f, 1f, 1f, 1f);

        [SerializeField]
        private Material m_Material;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        /// <summary>
        /// Placeholder art has no pixel size, so the rect keeps its size.
        /// </summary>
        public virtual void SetNativeSize()
        {
        }
    }

    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        [SerializeField]
        private bool m_PreserveAspect;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>
        /// Share of the image shown, 0 to 1 (progress bars).
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        public float alphaHitTestMinimumThreshold { get; set; }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }
}

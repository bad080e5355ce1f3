// Stand-in for the Unity engine (UnityEngine.Renderer, SpriteRenderer, TextMesh, Cloth, SphereCollider): plain C#, enough for the game's scripts to run.
namespace UnityEngine
{
    /// <summary>
    /// Something drawn in the world. Nothing is drawn here; the values are kept so the host can
    /// print or check them.
    /// </summary>
    public class Renderer : Behaviour
    {
        [SerializeField]
        private Material m_Material;

        public Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    /// <summary>
    /// World-space text (the floating damage numbers).
    /// </summary>
    public class TextMesh : Component
    {
        [SerializeField]
        private string m_Text = "";

        [SerializeField]
        private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    /// <summary>
    /// The basket net. No cloth is simulated; it only holds the ball colliders the game gives it.
    /// </summary>
    public class Cloth : Component
    {
        [System.NonSerialized]
        private ClothSphereColliderPair[] mSphereColliders = new ClothSphereColliderPair[0];

        public ClothSphereColliderPair[] sphereColliders
        {
            get { return mSphereColliders; }
            set { mSphereColliders = value; }
        }
    }

    public struct ClothSphereColliderPair
    {
        public SphereCollider first;
        public SphereCollider second;

        public ClothSphereColliderPair(SphereCollider a)
        {
            first = a;
            second = null;
        }
    }

    /// <summary>
    /// A ball's collider for the net; no 3D physics runs here.
    /// </summary>
    public class SphereCollider : Component
    {
        [SerializeField]
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }
    }
}

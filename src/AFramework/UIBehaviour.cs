using UnityEngine;

namespace AFramework.UI
{
    /// <summary>
    /// Base of the game's UI components.
    /// </summary>
    public class UIBehaviour : MonoBehaviour
    {
    }
}

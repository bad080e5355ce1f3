using UnityEngine;

/// <summary>
/// Base of every popup. PopupManager instantiates the prefab under its own transform and calls
/// Init; Pop closes it.
/// </summary>
public class PopupBase : MonoBehaviour
{
    /// <summary>
    /// initParams is null when the pusher passed a bare null.
    /// </summary>
    public virtual void Init(object[] initParams)
    {
    }

    /// <summary>
    /// Hidden at once, so PopupManager.IsShow no longer counts it, and destroyed at the end of the
    /// frame.
    /// </summary>
    public void Pop()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}

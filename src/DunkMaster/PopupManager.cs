using System.Collections;
using AFramework;
using UnityEngine;

namespace DunkMaster
{
    /// <summary>
    /// Opens popups by name from Resources "Prefabs/Popup/<name>". Open popups stack as children of
    /// this transform, the newest last.
    /// </summary>
    public class PopupManager : SingletonMono<PopupManager>
    {
        private const string PopupPath = "Prefabs/Popup/";

        /// <summary>
        /// A bare null argument reaches the popup's Init as a null array.
        /// </summary>
        public void Push(string popupName, params object[] initParams)
        {
            PopupBase prefab = Resources.Load<PopupBase>(PopupPath + popupName);
            PopupBase popup = Instantiate(prefab, transform);
            popup.transform.SetAsLastSibling();
            popup.Init(initParams);
        }

        /// <summary>
        /// True while any popup is open; popped ones are hidden at once, so they do not count.
        /// </summary>
        public bool IsShow()
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pushes once no tutorial is running, so the popup does not cover a tutorial hint.
        /// </summary>
        public void WaitTutorialPush(string popupName, params object[] initParams)
        {
            StartCoroutine(CRWaitTutorialPush(popupName, initParams));
        }

        IEnumerator CRWaitTutorialPush(string popupName, object[] initParams)
        {
            yield return new WaitUntil(() => !SingletonMono<TutorialManager>.instance.OnTutorial);
            Push(popupName, initParams);
        }
    }
}

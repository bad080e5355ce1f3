using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Repeats the button's onClick every RateTime seconds while the pointer is held down on it.
/// </summary>
[RequireComponent(typeof(Button))]
[RequireComponent(typeof(EventTrigger))]
public class HoldButton : MonoBehaviour
{
    private bool mOnHold;
    private float mHoldingTime;
    public float RateTime = 0.15f;

    private void Start()
    {
        EventTrigger.Entry pEntry = new EventTrigger.Entry();
        pEntry.eventID = EventTriggerType.PointerUp;
        // Release or leaving the button both end the hold.
        pEntry.callback.AddListener((eventData) => { mOnHold = false; });
        GetComponent<EventTrigger>().triggers.Add(pEntry);

        EventTrigger.Entry bEntry = new EventTrigger.Entry();
        bEntry.eventID = EventTriggerType.PointerExit;
        bEntry.callback.AddListener((eventData) => { mOnHold = false; });
        GetComponent<EventTrigger>().triggers.Add(bEntry);

        EventTrigger.Entry eEntry = new EventTrigger.Entry();
        eEntry.eventID = EventTriggerType.PointerDown;
        // Resetting the timer on press means the first repeat fires one full RateTime after the
        // press, not at once.
        eEntry.callback.AddListener((eventData) => { mOnHold = true; mHoldingTime = 0; });
        GetComponent<EventTrigger>().triggers.Add(eEntry);
    }

    void Update()
    {
        if (!mOnHold) return;
        if (!GetComponent<Button>().interactable) return;
        mHoldingTime += Time.deltaTime;
        if(mHoldingTime >= RateTime)
        {
            // Subtracting instead of zeroing keeps leftover time, so repeats stay on the RateTime
            // grid across uneven frames.
            mHoldingTime -= RateTime;
            GetComponent<Button>().onClick.Invoke();
        }
    }
}

/*
 * Repeats a Button's click while it is held. Pointer down starts a hold, and pointer up or leaving
 * the button ends it. Update fires onClick every RateTime seconds while the button is
 * interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(EventTrigger))]
public class HoldButton : MonoBehaviour
{
    private bool mOnHold;
    private float mHoldingTime;
    public float RateTime = 0.15f;

    private void Start()
    {
        EventTrigger.Entry upEntry = new EventTrigger.Entry();
        upEntry.eventID = EventTriggerType.PointerUp;
        upEntry.callback.AddListener((eventData) => { mOnHold = false; });
        GetComponent<EventTrigger>().triggers.Add(upEntry);

        EventTrigger.Entry exitEntry = new EventTrigger.Entry();
        exitEntry.eventID = EventTriggerType.PointerExit;
        exitEntry.callback.AddListener((eventData) => { mOnHold = false; });
        GetComponent<EventTrigger>().triggers.Add(exitEntry);

        EventTrigger.Entry downEntry = new EventTrigger.Entry();
        downEntry.eventID = EventTriggerType.PointerDown;
        downEntry.callback.AddListener((eventData) => { mOnHold = true; mHoldingTime = 0; });
        GetComponent<EventTrigger>().triggers.Add(downEntry);
    }

    void Update()
    {
        if (!mOnHold) return;
        if (!GetComponent<Button>().interactable) return;
        mHoldingTime += Time.deltaTime;
        if(mHoldingTime >= RateTime)
        {
            // Subtracting rather than zeroing keeps the leftover time, so the rate holds across
            // uneven frames. At most one click fires per frame; for example, RateTime 0.15 with
            // 0.1 s frames fires at 0.2 s and then at 0.3 s.
            mHoldingTime -= RateTime;
            GetComponent<Button>().onClick.Invoke();
        }
    }
}

/*
 * Turns pointer input into GameManager.OnNormalTouch calls. Every press fires one at once; after
 * that, a drag fires again each time the summed squared step lengths pass the swipe threshold, and
 * a release fires if they pass the smaller touch threshold. Each fire resets the accumulated
 * movement and blocks further drag or release fires for 0.15 seconds. Last positions are tracked
 * per pointer id, but the movement sum and the cooldown are shared by all pointers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using AFramework;
using System.Collections.Generic;

namespace DunkMaster
{
    public class ActionPhaseTouch : SingletonMono<ActionPhaseTouch>,
        IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        private const float TouchDelayTime = 0.15f;
        /// <summary>
        /// Thresholds are compared with sums of squared step lengths, not the squared total
        /// distance: two 30-pixel steps add 900+900=1800, just over 1600, while one 60-pixel step
        /// adds 3600.
        /// </summary>
        private const int TouchMinLength = 40 * 40;
        private const int SwipeMinLength = 80 * 80;
        public bool IsHold { get { return Input.touches.Length > 0; } }

        private float mMoveDistant;
        private double mLastActiveEvent;
        private Vector2 mLastTouchPos;
        public Vector2 LastTouchPos { get { return mLastTouchPos; } }

        private Dictionary<int, Vector2> mLastPosDic = new Dictionary<int, Vector2>();

        public void OnPointerDown(PointerEventData eventData)
        {
            mMoveDistant = 0;
            mLastPosDic[eventData.pointerId] = eventData.position;
            // The press fires without checking the cooldown, but it pushes the cooldown end
            // forward, so a quick drag or release right after does not fire again.
            mLastActiveEvent = Time.time + TouchDelayTime;
            SingletonMono<GameManager>.instance.OnNormalTouch(eventData.position);
            mLastTouchPos = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // A pointer first seen in a drag adds no distance; only its position is recorded.
            if (mLastPosDic.ContainsKey(eventData.pointerId))
            {
                mMoveDistant += (eventData.position - mLastPosDic[eventData.pointerId]).sqrMagnitude;
            }
            mLastPosDic[eventData.pointerId] = eventData.position;
            if (mMoveDistant > SwipeMinLength && mLastActiveEvent < Time.time)
            {
                mMoveDistant = 0;
                mLastActiveEvent = Time.time + TouchDelayTime;
                SingletonMono<GameManager>.instance.OnNormalTouch(eventData.position);
                mLastTouchPos = eventData.position;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (mLastPosDic.ContainsKey(eventData.pointerId))
            {
                mMoveDistant += (eventData.position - mLastPosDic[eventData.pointerId]).sqrMagnitude;
                mLastPosDic.Remove(eventData.pointerId);
            }
            if (mMoveDistant > TouchMinLength && mLastActiveEvent < Time.time)
            {
                mMoveDistant = 0;
                mLastActiveEvent = Time.time + TouchDelayTime;
                SingletonMono<GameManager>.instance.OnNormalTouch(eventData.position);
                mLastTouchPos = eventData.position;
            }
        }
    }
}

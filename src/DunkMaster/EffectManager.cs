/*
 * Plays a looping Spine animation that follows the game's rage level, and moves itself up on
 * screens taller than 9:16.
 */
using Spine.Unity;
using UnityEngine;
using AFramework;

namespace DunkMaster
{
    public class EffectManager : UnityEngine.MonoBehaviour
    {
        SkeletonAnimation mSkeletonAnimation;
        void Start()
        {
            mSkeletonAnimation = GetComponent<SkeletonAnimation>();
            SingletonMono<GameManager>.instance.EventOnRageChanged += OnRageChange;
            OnRageChange(RageType.None);

            // On a 1080×2340 screen the ratio is about 0.46, so y is scaled by about 1.22; screens
            // at 9:16 or wider keep the position from the scene.
            var ratio = (float)Screen.width / Screen.height;
            if (ratio < 0.5625f)
            {
                var pos = transform.position;
                pos.y *= 0.5625f / ratio; 
                transform.position = pos;
            }
        }

        void OnRageChange(RageType _rage)
        {
            if(mSkeletonAnimation == null)
            {
                return;
            }
            // Rage below Medium plays "1", below Ultra plays "2", and anything higher plays "3".
            // This relies on the RageType enum order.
            mSkeletonAnimation.state.SetAnimation(0, (_rage < RageType.Medium) ? "1" : (_rage < RageType.Ultra) ? "2" : "3", true);
        }

    }
}

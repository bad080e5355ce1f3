// Stand-in for the ads manager (AFramework.AdsManager): no ad is shown; a rewarded video reports watched at once.
using System;

namespace AFramework
{
    public class AdsManager : SingletonMono<AdsManager>
    {
        public enum AdsVideoEndError
        {
            None,
            NotReady,
            Failed
        }

        private long mLastTimeViewAds;

        /// <summary>Reports the video as watched (None) right away and stamps the view time.</summary>
        public void ShowVideo(Action<AdsVideoEndError> onFinished)
        {
            mLastTimeViewAds = DateTime.UtcNow.Ticks;
            Console.WriteLine("Ads: rewarded video watched");
            if (onFinished != null)
            {
                onFinished(AdsVideoEndError.None);
            }
        }

        /// <summary>UTC ticks of the last video view, 0 before any.</summary>
        public long GetLastTimeViewAds()
        {
            return mLastTimeViewAds;
        }

        public bool IsVideoAvailable()
        {
            return true;
        }

        public bool IsInterstitialAvaiable()
        {
            return false;
        }

        public void ShowInterstitial()
        {
        }

        public void HideBanner()
        {
        }
    }
}

/*
 * A test video provider like Test1VideoProvider but with weight 1. It always reports a video
 * available and completes each show at once as a full view.
 */
using LanvoRix;
using LanvoRix.Ads;
using UnityEngine;

namespace TestAds
{
    public sealed class Test2VideoProvider : Singleton<Test2VideoProvider>, IVideoProvider
    {
        /// <summary>
        /// Defaults to an IgnoringVideoManager so ShowVideo has a non-null target before
        /// SetVideoManager is called.
        /// </summary>
        private IVideoManager _videoManager = new IgnoringVideoManager();

        public void Init(bool hasConsent)
        {
            
        }

        public int VideoWeight()
        {
            return 1;
        }

        public bool IsVideoAvailable()
        {
            return true;
        }

        public string VideoRewardCurrency()
        {
            return "Gold";
        }

        public void ShowVideo()
        {
            _videoManager.OnVideoWillAppear(this);
            Debug.Log("Video: Test2");
            _videoManager.OnVideoCompleted(this, true, string.Empty, false);
        }

        public void SetVideoManager(IVideoManager manager)
        {
            // A null manager falls back to a new IgnoringVideoManager. Whichever manager results
            // immediately receives the current availability.
            _videoManager = manager != null ? manager : new IgnoringVideoManager();
            _videoManager.OnVideoAvailabilityChanged(this, IsVideoAvailable());
        }
    }
}

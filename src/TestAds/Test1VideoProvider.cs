/*
 * A test video provider that always reports a video available with weight 2. On show it logs a
 * message and immediately reports a completed full view to its manager.
 */
using LanvoRix;
using LanvoRix.Ads;
using UnityEngine;

namespace TestAds
{
    public sealed class Test1VideoProvider : Singleton<Test1VideoProvider>, IVideoProvider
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
            return 2;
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
            Debug.Log("Video: Test1");
            _videoManager.OnVideoCompleted(this, true, string.Empty, false);
        }

        public void SetVideoManager(IVideoManager manager)
        {
            // A null manager falls back to a new IgnoringVideoManager. Whichever manager results
            // is told the current availability right away.
            _videoManager = manager != null ? manager : new IgnoringVideoManager();
            _videoManager.OnVideoAvailabilityChanged(this, IsVideoAvailable());
        }
    }
}

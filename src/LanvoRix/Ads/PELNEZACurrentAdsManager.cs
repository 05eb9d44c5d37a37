/*
 * Gives the game one ad interface that forwards to either a platform ads manager or the shared
 * video manager. Until video providers finish initializing, no backend is chosen, so availability,
 * naming and display fall through to the video manager. Once they are initialized, the Unity ads
 * manager is chosen when the platform supports it. Otherwise this class listens to the video
 * manager. The chosen backend's events are re-raised through this object's own
 * AdAvailabilityChangedEvent and FinishedWatchingAdEvent, and OnDestroy detaches whichever set of
 * handlers was attached.
 */
using System;
using IXBERO.Core;
using UnityEngine;

namespace LanvoRix.Ads
{
    public sealed class PELNEZACurrentAdsManager : SingletonMonobehaviour<PELNEZACurrentAdsManager>, IAdsManager
    {
        public event AdAvailabilityHandler AdAvailabilityChangedEvent;

        public event AdFinishedHandler FinishedWatchingAdEvent;

        public string AdDisplayerName
        {
            get
            {
                if (_currentAdsManager != null)
                {
                    return _currentAdsManager.GetType().Name;
                }

                // With no backend chosen, the name comes from the video manager's lowest provider,
                // for example "DefaultVideoManager(No Available Provider)" when that lookup
                // returns null.
                var lowestProvider = Singleton<PELNEZAVideoManager>.Instance.GetLowestVideoProvider();
                var providerName = lowestProvider != null ? lowestProvider.GetType().Name : "No Available Provider";
                return $"DefaultVideoManager({providerName})";
            }
        }

        public bool AdAvailable
        {
            get
            {
                if (_currentAdsManager != null)
                {
                    return _currentAdsManager.AdAvailable;
                }

                return Singleton<PELNEZAVideoManager>.Instance.VideoAvailable;
            }
        }

        /// <summary>
        /// Null until providers initialize, and it stays null when the platform lacks Unity ads
        /// support. Null selects the video manager path everywhere.
        /// </summary>
        private IAdsManager _currentAdsManager;

        private void Start()
        {
            // If initialization has already finished, choose the backend now. Otherwise wait for
            // the event, which may fire later.
            if (Singleton<PELNEZAVideoManager>.Instance.AllVideoProvidersInitialized)
            {
                OnVideoProvidersIntialized();
            }
            else
            {
                Singleton<PELNEZAVideoManager>.Instance.VideoProvidersInitializedEvent += OnVideoProvidersIntialized;
            }
        }

        private void OnVideoProvidersIntialized()
        {
            // Unsubscribing keeps a repeated event from choosing the backend again and attaching
            // duplicate handlers. It does no harm when the method is called directly from Start.
            Singleton<PELNEZAVideoManager>.Instance.VideoProvidersInitializedEvent -= OnVideoProvidersIntialized;
            
            if (PELNEZAUnityAdsManager.IsAvailableOnPlatform)
            {
                _currentAdsManager = SingletonMonobehaviour<PELNEZAUnityAdsManager>.Instance;
            }

            if (_currentAdsManager != null)
            {
                _currentAdsManager.AdAvailabilityChangedEvent += OnAdAvailabilityChangedEvent;
                _currentAdsManager.FinishedWatchingAdEvent += OnFinishedWatchingAdEvent;
                // Pushes the current availability at once, so listeners learn the state without
                // waiting for the first change.
                OnAdAvailabilityChangedEvent(_currentAdsManager.AdAvailable);
            }
            else
            {
                Singleton<PELNEZAVideoManager>.Instance.VideoAvailabilityChangedEvent += OnAdAvailabilityChangedEvent;
                Singleton<PELNEZAVideoManager>.Instance.VideoWatchedEvent += OnVideoWatchedEvent;
                // Same immediate push for the fallback path, using the video manager's
                // availability.
                OnAdAvailabilityChangedEvent(Singleton<PELNEZAVideoManager>.Instance.VideoAvailable);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The video manager may already be gone during teardown, so its presence is checked
            // before any handlers are removed.
            if (Singleton<PELNEZAVideoManager>.IsAvailable)
            {
                Singleton<PELNEZAVideoManager>.Instance.VideoProvidersInitializedEvent -= OnVideoProvidersIntialized;
            }

            // A non-null backend means its handlers were attached. Otherwise the video manager
            // handlers were attached, if providers ever initialized.
            if (_currentAdsManager != null)
            {
                _currentAdsManager.AdAvailabilityChangedEvent -= OnAdAvailabilityChangedEvent;
                _currentAdsManager.FinishedWatchingAdEvent -= OnFinishedWatchingAdEvent;
                _currentAdsManager = null;
            }
            else if (Singleton<PELNEZAVideoManager>.IsAvailable)
            {
                Singleton<PELNEZAVideoManager>.Instance.VideoAvailabilityChangedEvent -= OnAdAvailabilityChangedEvent;
                Singleton<PELNEZAVideoManager>.Instance.VideoWatchedEvent -= OnVideoWatchedEvent;
            }
        }

        public void ShowVideo(Action<bool> onCompleted = null)
        {
            // When no ad is available this returns without calling onCompleted, so callers must
            // not wait on it.
            if (!AdAvailable)
            {
                return;
            }

            if (_currentAdsManager != null)
            {
                _currentAdsManager.ShowVideo(onCompleted);
            }
            else
            {
                Singleton<PELNEZAVideoManager>.Instance.ShowVideo(onCompleted);
            }
        }

        /// <summary>
        /// Adapts the video manager's completion event to this class's event, dropping the reward
        /// and click details and keeping only whether the video was fully viewed.
        /// </summary>
        private void OnVideoWatchedEvent(bool fullView, string reward, bool clicked)
        {
            OnFinishedWatchingAdEvent(fullView);
        }

        private void OnFinishedWatchingAdEvent(bool fullWatch)
        {
            if (FinishedWatchingAdEvent != null)
            {
                FinishedWatchingAdEvent.Invoke(fullWatch);
            }
        }

        private void OnAdAvailabilityChangedEvent(bool available)
        {
            if (AdAvailabilityChangedEvent != null)
            {
                AdAvailabilityChangedEvent.Invoke(available);
            }
        }
    }
}

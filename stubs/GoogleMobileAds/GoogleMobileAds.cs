// Stand-in of the Google Mobile Ads SDK (not the SDK): an interstitial loads at once, shows
// nothing and reports itself closed; nothing is fetched from an ad network and nothing pays.
// Only the members that the game calls; AdFailedToLoadEventArgs is the game's own copy in src.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder TagForChildDirectedTreatment(bool tag) => this;

            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        private bool _loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request) => _loaded = true;

        public bool IsLoaded() => _loaded;

        public void Show()
        {
            Debug.Log("[AdMob stand-in] An interstitial: nothing to show.");
            _loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => _loaded = false;
    }
}

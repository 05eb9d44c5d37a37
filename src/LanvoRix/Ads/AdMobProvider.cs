/*
 * Wraps one AdMob interstitial behind the provider interface. The constructor initializes the SDK,
 * builds a child-directed request that every load reuses, and starts the first load. Callers poll
 * IsReady, which also restarts loading once a retry time has passed. SDK events drive the rest of
 * the cycle: a close reports to the manager and then destroys and reloads the ad, and a failed
 * load destroys it and schedules a retry. SetInterstitialManager needs to be called before an ad
 * is shown, because ShowInterstitial and OnAdClosed call the manager directly.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace LanvoRix.Ads
{
	/*
	 * For more information, please see the following:
	 * 
	 * AdMob Unity Plugin Installation:
	 * https://developers.google.com/admob/unity/start
	 * 
	 * We are compliant with Google Play Family Policy for apps with ads.
	 * https://support.google.com/families/answer/7375563
	 */
	public sealed class AdMobProvider : StatefulAdSingleton<AdMobProvider>, IInterstitialProvider
	{
		private const string AndroidTestAdId = "ca-app-pub-XXXXXXXXXXXXXXXX/TEST_ANDROID_AD_UNIT_ID";
		private const string AndroidAppId = "ca-app-pub-XXXXXXXXXXXXXXXX~ANDROID_APP_ID";
		private const string AndroidNonPayerAdId = "ca-app-pub-XXXXXXXXXXXXXXXX/ANDROID_NON_PAYER_AD_UNIT_ID";
		private const string AndroidPayerAdId = "ca-app-pub-XXXXXXXXXXXXXXXX/ANDROID_PAYER_AD_UNIT_ID";
		private const string iOSTestAdId = "ca-app-pub-XXXXXXXXXXXXXXXX/TEST_IOS_AD_UNIT_ID";
		private const string iOSAppId = "ca-app-pub-XXXXXXXXXXXXXXXX~IOS_APP_ID";
		private const string iOSNonPayerAdId = "ca-app-pub-XXXXXXXXXXXXXXXX/IOS_NON_PAYER_AD_UNIT_ID";
		private const string iOSPayerAdId = "ca-app-pub-XXXXXXXXXXXXXXXX/IOS_PAYER_AD_UNIT_ID";
		/// <summary>
		/// Retry delay after a failed load: a failure at time t allows a new load on the first
		/// IsReady check at or after t plus 60 seconds.
		/// </summary>
		private static readonly TimeSpan TimeBetweenAdLoadAttempts = new TimeSpan(0, 0, 60);

		private IInterstitialManager _interstitialManager;
		private InterstitialAd _interstitialAd;
		private AdRequest _defaultAdRequest;
		/// <summary>
		/// Set only when SDK initialization and request building both succeed; while false, IsReady
		/// reports false and nothing is loaded.
		/// </summary>
		private bool _inited;
		private bool _isShowingAd;
		/// <summary>
		/// Set by the leaving-application event during a show, then reported and reset in
		/// OnAdClosed.
		/// </summary>
		private bool _clickedAd;
		/// <summary>
		/// Null means no retry is pending.
		/// </summary>
		private DateTime? _nextAdLoadTimestamp;

		private string AppId
		{
			get{ return AndroidAppId; }
		}

		private string AdId
		{
			get
			{
				// The ad unit is picked when LoadAd runs, so a change in the paying-user flag
				// affects only the next ad object, not one already loading or loaded.
				if(Singleton<SharedAdState>.Instance.IsPayingUser)
				{
					return AndroidPayerAdId;
				}
				return AndroidNonPayerAdId;
			}
		}

		private string TestAdId
		{
			get{ return AndroidTestAdId; }
		}

		private bool TagForChildDirectedTreatmentEnabled
		{
			get { return true; }
		}

		public AdMobProvider()
		{
			_isShowingAd = false;
			_inited = false;
			try
			{
				// If Initialize or the request builder throws, _inited stays false and no load is
				// ever started.
				MobileAds.Initialize(AppId);
				_defaultAdRequest = new AdRequest.Builder()
					.TagForChildDirectedTreatment(TagForChildDirectedTreatmentEnabled)
					.Build();
				_inited = true;
				LoadAd();
			}
			catch(Exception ex)
			{
				Debug.LogErrorFormat("[AdMobProvider] Failed to Initialize AdMob. Error: {0}\r\nStacktrace:\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		public bool AvailableForInterstitialType(InterstitialType type)
		{
			return true;
		}

		public bool IsInterstitialReady(InterstitialType type)
		{
			return IsReady;
		}

		public void PreloadInterstitial(InterstitialType type)
		{
			if(!_inited)
			{
				// Before initialization this only records a retry time; no load is attempted.
				_nextAdLoadTimestamp = DateTime.UtcNow.Add(TimeBetweenAdLoadAttempts);
				return;
			}
			// LoadAd returns at once when an ad object exists, so repeated preloads do not stack
			// requests.
			LoadAd();
		}

		public void ShowInterstitial(InterstitialType type)
		{
			// The _isShowingAd guard blocks a second Show until OnAdClosed clears it.
			if(!IsReady || _isShowingAd) 
				return;
			
			_isShowingAd = true;
			_interstitialManager.OnInterstitialWillAppear(this);

			PELNEZA.Analytics.ScreenView("interstitial_admob");

			try
			{
				_interstitialAd.Show();
			}
			catch(Exception ex)
			{
				// Clearing the flag lets a later call try again with the same ad object.
				_isShowingAd = false;
				Debug.LogErrorFormat("[AdMobProvider] InterstitialAd.Show() failed. Error: {0}\r\nStacktrace:\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		public bool PullRequestAfterInterstitial(InterstitialType type)
		{
			return false;
		}

		public bool RequireOverlayForInterstitial(InterstitialType type)
		{
			return false;
		}

		public void SetInterstitialManager(IInterstitialManager manager)
		{
			// A null manager is replaced by a no-op one, so callbacks can be invoked without null
			// checks.
			_interstitialManager = manager != null ? manager : new IgnoringInterstitialManager();
		}

		private void LoadAd()
		{
			// Only one ad object exists at a time; one that is still loading is left alone rather
			// than replaced.
			if(_interstitialAd != null)
				return;
			
			var adUnitId = AdId;
			try
			{
				_interstitialAd = new InterstitialAd(adUnitId);
			}
			catch(Exception ex)
			{
				_interstitialAd = null;
				Debug.LogErrorFormat("[AdMobProvider] Failed to instantiate InterstitialAd. Error: {0}\r\nStacktrace:\r\n{1}", ex.Message, ex.StackTrace);
			}

			if(_interstitialAd == null) 
				return;
			
			// Handlers are attached before LoadAd so that a failure raised during the load is
			// handled.
			_interstitialAd.OnAdClosed += OnAdClosed;
			_interstitialAd.OnAdFailedToLoad += OnAdFailedToLoad;
			_interstitialAd.OnAdLeavingApplication += OnInterstitialAdLeavingApplication;
			try
			{
				_interstitialAd.LoadAd(_defaultAdRequest);	
			}
			catch(Exception ex)
			{
				// Unsubscribes and destroys the ad before dropping the reference, so the discarded
				// ad cannot call back into this provider and its native resources are released.
				DestroyAd();
				Debug.LogErrorFormat("[AdMobProvider] InterstitalAd.LoadAd() failed. Error: {0}\r\nStacktrace:\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		private void DestroyAd()
		{
			if(_interstitialAd != null)
			{
				_interstitialAd.OnAdClosed -= OnAdClosed;
				_interstitialAd.OnAdFailedToLoad -= OnAdFailedToLoad;
				_interstitialAd.OnAdLeavingApplication -= OnInterstitialAdLeavingApplication;
				try
				{
					_interstitialAd.Destroy();	
				}
				catch(Exception ex)
				{
					Debug.LogErrorFormat("[AdMobProvider] Failed to Destroy InterstitialAd. Error: {0}\r\nStacktrace:\r\n{1}", ex.Message, ex.StackTrace);
				}
				_interstitialAd = null;
			}
		}

		private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs)
		{
			DestroyAd();
			// _interstitialAd is now null, so IsReady starts the next load once this timestamp is
			// reached.
			_nextAdLoadTimestamp = DateTime.UtcNow.Add(TimeBetweenAdLoadAttempts);
			Debug.LogWarningFormat("[AdMobProvider] Ad Failed To Load. Next Load Attempt @ {0}", _nextAdLoadTimestamp.Value.ToString());
		}

		private void OnAdClosed(object sender, EventArgs args)
		{
			_isShowingAd = false;
			// The manager is told before _clickedAd is reset, so it learns whether this show led
			// the user out of the app.
			_interstitialManager.OnInterstitialDidDisappear(this, _clickedAd);
			_clickedAd = false;

			// Each ad object is used for one show only: a close destroys it and starts loading a
			// fresh one.
			DestroyAd();
			LoadAd();
		}

		private void OnInterstitialAdLeavingApplication(object sender, EventArgs args)
		{
			_clickedAd = true;
		}

		private bool IsReady
		{
			get
			{
				if(!_inited) 
					return false;
				
				if(_interstitialAd == null)
				{
					// Clearing the timestamp before LoadAd means each elapsed retry starts only
					// one load, even if IsReady is polled repeatedly.
					if(_nextAdLoadTimestamp.HasValue && (DateTime.UtcNow >= _nextAdLoadTimestamp.Value))
					{
						_nextAdLoadTimestamp = null;
						LoadAd();
					}
					return false;
				}
				
				var isLoaded = false;
				try
				{
					// An exception here is treated as not ready.
					isLoaded = _interstitialAd.IsLoaded();
				}
				catch(Exception ex)
				{
					Debug.LogErrorFormat("[AdMobProvider] InterstitialAd.IsLoaded() failed. Error: {0}\r\nStacktrace:\r\n{1}", ex.Message, ex.StackTrace);
				}
				return isLoaded;
			}
		}
	}
}

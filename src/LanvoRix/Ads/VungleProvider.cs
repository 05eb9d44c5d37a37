/*
 * Adapts the Vungle SDK to IVideoProvider as a singleton. Init starts the SDK once and subscribes
 * to its finished, playable and initialized events. Until the initialized event arrives, the
 * provider reports no video and ShowVideo returns silently. SDK events are forwarded to the
 * IVideoManager given to SetVideoManager; before that call, an IgnoringVideoManager receives them.
 */
using System;
using System.Collections.Generic;
using IXBERO.Core;
using UnityEngine;

namespace LanvoRix.Ads {

	public sealed class VungleProvider : Singleton<VungleProvider>, IVideoProvider {

		private bool _initializeStarted;
		private bool _isInitialized;
		
		public VungleProvider()
		{
			_initializeStarted = false;
			_isInitialized = false;
		}

		private const string AppIdAndroid = "YOUR_VUNGLE_APP_ID_ANDROID";
		private const string PlacementIdAndroid = "YOUR_VUNGLE_PLACEMENT_ID_ANDROID";

		private const string AppIdIos = "YOUR_VUNGLE_APP_ID_IOS";
		private const string PlacementIdIos = "YOUR_VUNGLE_PLACEMENT_ID_IOS";

		private const string AppIdAmazon = "YOUR_VUNGLE_APP_ID_AMAZON";
		private const string PlacementIdAmazon = "YOUR_VUNGLE_PLACEMENT_ID_AMAZON";

		private const string AppIdWSA = "YOUR_VUNGLE_APP_ID_WSA";
		private const string PlacementIdWSA = "YOUR_VUNGLE_PLACEMENT_ID_WSA";

		private string AppId { get { return VungleProvider.AppIdAndroid; } }
		private string PlacementId { get { return VungleProvider.PlacementIdAndroid; } }
		
		
		public void Init(bool hasConsent)
		{

			// Init only runs once the SDK start has succeeded; if vungle.init threw,
			// _initializeStarted stays false and a later call retries.
			if (_initializeStarted)
			{
				return;
			}
			
			
			try
			{
				Vungle.init(AppId, new string[] { PlacementId });
				Vungle.onAdFinishedEvent += OnAdViewed;
				Vungle.adPlayableEvent += OnAdAvailable;
				Vungle.onInitializeEvent += OnInitialized;
				_initializeStarted = true;
			}
			catch (Exception e)
			{
				Debug.LogErrorFormat("[VungleProvider] Failed to Initialize Vungle. Error: {0}\r\nStacktrace:\r\n{1}", e.Message, e.StackTrace);
			}
		}

		private void OnInitialized()
		{
			_isInitialized = true;
		}

		public int VideoWeight()
		{
			return 2;
		}

		public bool IsVideoAvailable()
		{
			if (!_isInitialized)
			{
				return false;
			}
			
			return Vungle.isAdvertAvailable(PlacementId);
		}

		public string VideoRewardCurrency()
		{
			return string.Empty;
		}

		public void ShowVideo()
		{
			if (!_isInitialized)
			{
				return;
			}
			
			if (IsVideoAvailable())
			{
				PELNEZA.Analytics.ScreenView("video_vungle");
				_videoManager.OnVideoWillAppear(this);
				// Plays the ad as non-incentivized; its result comes back through OnAdViewed.
				Vungle.playAd(new Dictionary<string, object>
				{
					["incentivized"] = false
				}, PlacementId);
			}
			else
			{
				// Failure is reported only when the SDK is initialised but has no ad; the
				// uninitialised case returned above without notifying the manager.
				_videoManager.OnVideoFailed(this);
			}
		}

		public void SetVideoManager(IVideoManager manager)
		{
			// A null manager is replaced so the callbacks never reach null, and the new manager
			// gets the current availability at once.
			_videoManager = manager ?? (new IgnoringVideoManager());
			_videoManager.OnVideoAvailabilityChanged(this, IsVideoAvailable());
		}

		private IVideoManager _videoManager = new IgnoringVideoManager();

		public bool IsInitialized()
		{
			return _isInitialized;
		}
		
		private void OnAdViewed(String placementId, AdFinishedEventArgs args) {
			// An empty reward string is passed, matching VideoRewardCurrency.
			_videoManager.OnVideoCompleted(this, args.IsCompletedView, String.Empty, args.WasCallToActionClicked);
		}

		private void OnAdAvailable(String placementId, Boolean available) 
		{
			_videoManager.OnVideoAvailabilityChanged(this, available);
		}
	}
}

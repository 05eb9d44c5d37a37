/*
 * Defines the two sides of interstitial ads. A provider preloads, checks and shows interstitials
 * per InterstitialType, and reports whether a pull request or an overlay is needed afterwards. A
 * manager receives its appearance, dismissal, load and load-failure callbacks, and is linked to
 * the provider through SetInterstitialManager.
 */
using System;

namespace LanvoRix.Ads {
	public interface IInterstitialManager
	{
		void OnInterstitialWillAppear(IInterstitialProvider provider);
		void OnInterstitialDidDisappear(IInterstitialProvider provider, Boolean clicked);
		void OnInterstitialReceived(IInterstitialProvider provider);
		void OnInterstitialRequestFailed(IInterstitialProvider provider);
	}

	public interface IInterstitialProvider
	{
		bool AvailableForInterstitialType(InterstitialType type);
		bool IsInterstitialReady(InterstitialType type);
		void PreloadInterstitial(InterstitialType type);
		void ShowInterstitial(InterstitialType type);
		bool PullRequestAfterInterstitial(InterstitialType type);
		bool RequireOverlayForInterstitial(InterstitialType type);
		void SetInterstitialManager(IInterstitialManager manager);
	}
}

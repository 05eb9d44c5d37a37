/*
 * Implements the interstitial manager callbacks as no-ops, for providers that have no real manager
 * assigned.
 */
using UnityEngine;

namespace LanvoRix.Ads
{
	public class IgnoringInterstitialManager : IInterstitialManager
	{
		public void OnInterstitialWillAppear(IInterstitialProvider provider) {}
		public void OnInterstitialDidDisappear(IInterstitialProvider provider, bool clicked) {}
		public void OnInterstitialReceived(IInterstitialProvider provider) {}
		public void OnInterstitialRequestFailed(IInterstitialProvider provider) {}
	}
}

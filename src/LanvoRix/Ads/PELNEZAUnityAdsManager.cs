using System;
using IXBERO.Core;

namespace LanvoRix.Ads
{
	/// <summary>
	/// Rewarded videos through the Unity Ads service. That service is not on this platform, so
	/// <see cref="IsAvailableOnPlatform"/> is false and the game uses its own video providers.
	/// </summary>
	public sealed class PELNEZAUnityAdsManager : SingletonMonobehaviour<PELNEZAUnityAdsManager>, IAdsManager
	{
		public event AdAvailabilityHandler AdAvailabilityChangedEvent;

		public event AdFinishedHandler FinishedWatchingAdEvent;

		public static bool IsAvailableOnPlatform
		{
			get { return false; }
		}

		public bool AdAvailable
		{
			get { return false; }
		}

		public void ShowVideo(Action<bool> onCompleted = null)
		{
			onCompleted?.Invoke(false);
		}
	}
}

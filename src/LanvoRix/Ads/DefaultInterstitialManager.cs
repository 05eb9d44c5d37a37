using System.Linq;
using IXBERO.Core;
using UnityEngine;

namespace LanvoRix.Ads
{
	/// <summary>
	/// Interstitials over the interstitial providers that the game interface lists, within
	/// <see cref="InterstitialSettings"/>: none in the first seconds of a session, then at least
	/// the interval between two, and at most a number per session. The type shown follows the
	/// player's paying status.
	/// </summary>
	public abstract class DefaultInterstitialManager<T> : AbstractAdManager<IInterstitialProvider, T>, IInterstitialManager where T : DefaultInterstitialManager<T>, new()
	{
		float? _lastShown;
		int _shownThisSession;
		InterstitialType _shownType;

		protected override void Collect()
		{
			_providers.AddRange(ServiceLocator.Find<IGameInterface>().GetProviders<IInterstitialProvider>());
			foreach (var provider in _providers)
				provider.SetInterstitialManager(this);
		}

		static InterstitialType CurrentType
		{
			get { return Singleton<SharedAdState>.Instance.IsPayingUser ? InterstitialType.Payer : InterstitialType.NonPayer; }
		}

		/// <summary>
		/// Whether the settings allow an interstitial now (seconds since the session started).
		/// </summary>
		public bool InterstitialAllowed
		{
			get
			{
				var settings = SettingsObject<InterstitialSettings>.Instance;
				var now = Time.realtimeSinceStartup;
				if (Singleton<SharedAdState>.Instance.fullScreenAdShowing || _shownThisSession >= settings.MaxInterstitialsPerSession)
					return false;
				if (now < settings.InGameInterstitialSecondsToFirst)
					return false;
				return !_lastShown.HasValue || now - _lastShown.Value >= settings.InGameInterstitialInterval;
			}
		}

		/// <summary>
		/// Shows an interstitial when the settings allow one and a provider has one ready; false
		/// otherwise, after asking the providers to preload one.
		/// </summary>
		public bool ShowInterstitial()
		{
			var type = CurrentType;
			if (!InterstitialAllowed)
				return false;

			var provider = _providers.FirstOrDefault(p => p.AvailableForInterstitialType(type) && p.IsInterstitialReady(type));
			if (provider == null)
			{
				foreach (var p in _providers.Where(p => p.AvailableForInterstitialType(type)))
					p.PreloadInterstitial(type);
				return false;
			}

			_shownType = type;
			provider.ShowInterstitial(type);
			return true;
		}

		public void OnInterstitialWillAppear(IInterstitialProvider provider)
		{
			Singleton<SharedAdState>.Instance.fullScreenAdShowing = true;
			_shownThisSession++;
			_lastShown = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// The interval runs from the moment the interstitial closed.
		/// </summary>
		public void OnInterstitialDidDisappear(IInterstitialProvider provider, bool clicked)
		{
			Singleton<SharedAdState>.Instance.fullScreenAdShowing = false;
			_lastShown = Time.realtimeSinceStartup;
			if (provider.PullRequestAfterInterstitial(_shownType))
				Singleton<SharedAdState>.Instance.PullRequestIfAvailable();
		}

		public void OnInterstitialReceived(IInterstitialProvider provider)
		{
		}

		public void OnInterstitialRequestFailed(IInterstitialProvider provider)
		{
			Debug.LogWarning("[Interstitials] " + provider.GetType().Name + " has no interstitial.");
		}
	}
}

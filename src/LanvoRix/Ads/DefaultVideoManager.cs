using System;
using IXBERO.Core;

namespace LanvoRix.Ads
{
	/// <summary>
	/// Rewarded videos over the video providers that the game interface lists. Each video goes to
	/// the available provider that has shown the fewest videos for its weight, so the providers
	/// share the videos in proportion to their weights (weights 2 and 1: two of every three videos
	/// to the first). How many videos each provider was asked for is saved.
	/// </summary>
	public abstract class DefaultVideoManager<T> : AbstractAdManager<IVideoProvider, T>, IVideoManager where T : DefaultVideoManager<T>, new()
	{
		public event Action VideoProvidersInitializedEvent;

		public event Action<bool> VideoAvailabilityChangedEvent;

		/// <summary>
		/// fullView, reward, clicked: raised before the caller of ShowVideo hears the outcome.
		/// </summary>
		public event Action<bool, string, bool> VideoWatchedEvent;

		bool _wasAvailable;
		Action<bool> _onCompleted;

		public bool AllVideoProvidersInitialized { get; private set; }

		public bool VideoAvailable
		{
			get { return GetLowestVideoProvider() != null; }
		}

		protected override void Collect()
		{
			_providers.AddRange(ServiceLocator.Find<IGameInterface>().GetProviders<IVideoProvider>());
			foreach (var provider in _providers)
			{
				provider.Init(false);
				provider.SetVideoManager(this);
			}

			AllVideoProvidersInitialized = true;
			VideoProvidersInitializedEvent?.Invoke();
		}

		/// <summary>
		/// The available provider with the fewest videos shown per unit of weight; on a tie the
		/// heavier one. Null when none is available.
		/// </summary>
		public IVideoProvider GetLowestVideoProvider()
		{
			IVideoProvider lowest = null;
			foreach (var provider in _providers)
			{
				if (provider.VideoWeight() <= 0 || !provider.IsVideoAvailable())
					continue;
				if (lowest == null || Share(provider) < Share(lowest) || Share(provider) == Share(lowest) && provider.VideoWeight() > lowest.VideoWeight())
					lowest = provider;
			}

			return lowest;
		}

		double Share(IVideoProvider provider)
		{
			return (double)ShownCount(provider) / provider.VideoWeight();
		}

		long ShownCount(IVideoProvider provider)
		{
			return Convert.ToInt64(GetValue(provider.GetType().Name, 0L));
		}

		/// <summary>
		/// onCompleted hears whether the video was watched to the end; false at once when no
		/// provider has a video.
		/// </summary>
		public void ShowVideo(Action<bool> onCompleted)
		{
			var provider = GetLowestVideoProvider();
			if (provider == null)
			{
				onCompleted?.Invoke(false);
				return;
			}

			_onCompleted = onCompleted;
			SetValue(provider.GetType().Name, ShownCount(provider) + 1);
			provider.ShowVideo();
		}

		public void OnVideoAvailabilityChanged(IVideoProvider provider, bool available)
		{
			if (VideoAvailable == _wasAvailable)
				return;
			_wasAvailable = !_wasAvailable;
			VideoAvailabilityChangedEvent?.Invoke(_wasAvailable);
		}

		public void OnVideoWillAppear(IVideoProvider provider)
		{
			Singleton<SharedAdState>.Instance.fullScreenAdShowing = true;
		}

		public void OnVideoCompleted(IVideoProvider provider, bool fullView, string reward, bool clicked)
		{
			VideoWatchedEvent?.Invoke(fullView, reward, clicked);
			Finish(fullView);
		}

		public void OnVideoFailed(IVideoProvider provider)
		{
			Finish(false);
		}

		void Finish(bool fullView)
		{
			Singleton<SharedAdState>.Instance.fullScreenAdShowing = false;
			var onCompleted = _onCompleted;
			_onCompleted = null;
			onCompleted?.Invoke(fullView);
		}
	}
}

using System;
using IXBERO.Core;
using LanvoRix;
using LanvoRix.Ads;

namespace PELNEZA
{
	/// <summary>
	/// A source of rewarded videos for one place in the game, over
	/// <see cref="PELNEZACurrentAdsManager"/>. It is ready when a video can be shown and
	/// <see cref="VideoRewards2Manager"/> allows a reward now; a video watched to the end counts
	/// against those limits, which all places share.
	/// </summary>
	public abstract class VideoAdsManager<T> : SingletonMonobehaviour<T> where T : VideoAdsManager<T>
	{
		// The game's limits on rewarded videos: at most 10 rewards a day, 30 seconds apart, and
		// none in the first 10 minutes of a new game.
		static readonly TimeSpan RewardTimespan = TimeSpan.FromDays(1);
		const int MaxRewardsPerTimespan = 10;
		static readonly TimeSpan InterRewardTimeout = TimeSpan.FromSeconds(30);
		static readonly TimeSpan VideoUnlockTimespan = TimeSpan.FromMinutes(10);

		/// <summary>
		/// Raised on the frame on which <see cref="IsReady"/> changes.
		/// </summary>
		public event Action AvailabilityChangedEvent;

		bool _wasReady;
		bool _clicked;

		protected override void Awake()
		{
			base.Awake();
			if (!Singleton<VideoRewards2Manager>.Instance.Initialised)
				Singleton<VideoRewards2Manager>.Instance.Initialize(RewardTimespan, MaxRewardsPerTimespan, InterRewardTimeout, VideoUnlockTimespan);
			Singleton<PELNEZAVideoManager>.Instance.VideoWatchedEvent += OnVideoWatched;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (Singleton<PELNEZAVideoManager>.IsAvailable)
				Singleton<PELNEZAVideoManager>.Instance.VideoWatchedEvent -= OnVideoWatched;
		}

		public bool IsReady
		{
			get { return SingletonMonobehaviour<PELNEZACurrentAdsManager>.Instance.AdAvailable && Singleton<VideoRewards2Manager>.Instance.CanGetVideoRewardNow(); }
		}

		/// <summary>
		/// Shows a video when ready and returns whether it did; callback then hears whether the
		/// video was watched to the end and whether it was clicked.
		/// </summary>
		public bool ShowAd(Action<bool, bool> callback)
		{
			if (!IsReady)
				return false;

			_clicked = false;
			SingletonMonobehaviour<PELNEZACurrentAdsManager>.Instance.ShowVideo(fullView =>
			{
				if (fullView)
					Singleton<VideoRewards2Manager>.Instance.OnVideoWatched();
				callback?.Invoke(fullView, _clicked);
			});
			return true;
		}

		void OnVideoWatched(bool fullView, string reward, bool clicked)
		{
			_clicked = clicked;
		}

		void Update()
		{
			var ready = IsReady;
			if (ready == _wasReady)
				return;
			_wasReady = ready;
			AvailabilityChangedEvent?.Invoke();
		}
	}
}

/*
 * Runs a watch-videos-for-a-bonus activity. A random reward is picked, each successful ad raises
 * the streak and may multiply the reward, and collecting pays the reward into the festival wallet
 * and starts over. The streak and reward live only in memory. A restored instance gets its wallet,
 * its ad availability subscription and a fresh streak from ResolveDependencies, while a new one
 * gets them in its constructor. VideoAvailabilityChangedEvent passes the ad manager's availability
 * changes on to listeners.
 */
using System;
using PELNEZA;
using PELNEZA.Translation;
using SparkLinq;
using IXBERO.Core;
using UnityEngine;

namespace PELNEZAFestivalSystem {
	public class FestivalVideoWatching : FestivalActivity {

		public class Dependencies : IDependencies {
			public Dependencies (FestivalWallet festivalWallet) {
				FestivalWallet = festivalWallet;
			}

			public FestivalWallet FestivalWallet {
				get;
				private set;
			}
		}

		public delegate void VideoAvailabilityChangedEventHandler();

		/// <summary>
		/// CanShowVideoAd turns false after this many successful ads since the last reset.
		/// </summary>
		const int MaxVideoStreak = 2;

		FestivalVideoWatchingProperties _props;
		FestivalWallet _festivalWallet;

		public event VideoAvailabilityChangedEventHandler VideoAvailabilityChangedEvent;

		int _videoStreak;

		public FestivalVideoWatching(FestivalVideoWatchingProperties festivalVideoWatchingProperties, FestivalWallet festivalWallet) : base (festivalVideoWatchingProperties) {
			_props = festivalVideoWatchingProperties;
			_festivalWallet = festivalWallet;

			ClearVideoWatchStreak();

			SingletonMonobehaviour<FestivalVideoAdsManager>.Instance.AvailabilityChangedEvent += FireVideoAvailabilityChangedEvent;
		}
		
		public FestivalVideoWatching(StorageDictionary storage, FestivalVideoWatchingProperties festivalVideoWatchingProperties) : base(storage, festivalVideoWatchingProperties) {
			_props = festivalVideoWatchingProperties;
		}

		void FireVideoAvailabilityChangedEvent() {
			if (VideoAvailabilityChangedEvent != null)
				VideoAvailabilityChangedEvent();
		}

		public void CollectVideoReward() {
			if (!CanCollectReward)
			{
				Debug.LogWarning("Cannot collect right now.");
				return;
			}
			var leftOver = _festivalWallet.Earn(VideoWatchReward, this);
			// When Earn hands back the full amount, a storage-full info popup is requested. The
			// streak is then cleared and a new reward picked whether or not the reward fit.
			if (leftOver.Amount == VideoWatchReward.Amount)
			{
				SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(GenericPopupRequest.GetInfoPopup(Localization.Key("oops_three_dots"), Localization.Key("storage.full_title")));
			}
			ClearVideoWatchStreak();
		}

		public bool ShowVideoAd(Action<bool, bool> callback = null) {
			if(!CanShowVideoAd) {
				Debug.LogWarning("Cannot watch a video right now.");
				return false;
			}

			// The multiplier is read before the streak rises, so the first success keeps the
			// reward and the second multiplies it. With reward 10 and RewardMultiplier 2, one ad
			// gives 10 and two give 20, after which no more ads are allowed.
			return SingletonMonobehaviour<FestivalVideoAdsManager>.Instance.ShowAd((bool success, bool clicked) => {
				if(success) {
					VideoWatchReward *= VideoRewardMultiplier;
					++_videoStreak;
				}

				if (callback != null)
					callback(success, clicked);
			});
		}

		public bool CanShowVideoAd => _videoStreak < MaxVideoStreak && SingletonMonobehaviour<FestivalVideoAdsManager>.Instance.IsReady;
		public bool CanCollectReward => _videoStreak > 0;
		public bool CanMultiplyReward => _videoStreak >= 0 && _videoStreak < MaxVideoStreak;
		public float VideoRewardMultiplier => ((_videoStreak > 0) ? _props.RewardMultiplier : 1.0f);
		public FestivalCurrency VideoWatchReward {
			get;
			private set;
		}

		public override FestivalActivityType Type => FestivalActivityType.VideoWatching;

		/// <summary>
		/// Also draws a new random reward from the configured list; runs on creation, after
		/// collecting and on dependency resolution.
		/// </summary>
		void ClearVideoWatchStreak() {
			_videoStreak = 0;
			VideoWatchReward = _props.Rewards.PickRandom();
		}

		public override void ResolveDependencies(IDependencies dependencies) {
			base.ResolveDependencies(dependencies);
			var festivalVideoWatchingDependencies = (Dependencies)dependencies;
			_festivalWallet = festivalVideoWatchingDependencies.FestivalWallet;

			SingletonMonobehaviour<FestivalVideoAdsManager>.Instance.AvailabilityChangedEvent += FireVideoAvailabilityChangedEvent;

			ClearVideoWatchStreak();
		}
	}
}

/*
 * Rate-limits video rewards. A reward is allowed only after Initialize has set the limits, once an
 * unlock period measured from a new game's start has passed, and with a minimum gap between
 * videos. It is also capped at a maximum count per window; a window opens with the first video
 * after the previous window ends. Times are stored as UTC ticks in Forever storage, so the limits
 * survive restarts. CanGetVideoRewardNow reads the state that OnVideoWatched records.
 */
using System;
using IXBERO.Storage;
using UnityEngine;
using UnityEngine.Assertions;

namespace LanvoRix.Ads {
	public sealed class VideoRewards2Manager : StatefulSingleton<VideoRewards2Manager>
	{

		public VideoRewards2Manager()
		{
			// Starting a new game resets the unlock clock through OnNewGame.
			Storage.NewGameEvent += OnNewGame;
		}
		
		/// <summary>
		/// Until this is called, CanGetVideoRewardNow returns false and OnVideoWatched logs an
		/// error without recording anything.
		/// </summary>
		public void Initialize(TimeSpan rewardTimespan, int maxRewardsPerTimespan, TimeSpan interRewardTimeout, TimeSpan videoUnlockTimespan)
		{
			VideoRewardsTimespan = rewardTimespan;
			VideoRewardsMaxPerTimespan = maxRewardsPerTimespan;
			InterVideoTimeout = interRewardTimeout;
			VideoUnlockTimespan = videoUnlockTimespan;

			Initialised = true;
		}

		public bool Initialised { get; private set; }

		public TimeSpan VideoRewardsTimespan { get; set; }
		public int VideoRewardsMaxPerTimespan { get; set; }
		public TimeSpan InterVideoTimeout { get; set; }
		public TimeSpan VideoUnlockTimespan { get; set; }

		public bool CanGetVideoRewardNow()
		{
			if (!IsAvailableOnPlatform)
				return false;

			if (!Initialised)
				return false;

			if (!VideoWatchingUnlocked)
				return false;

			// Passes if the window has expired or still has rewards left; with a max of 3 and 3
			// used, this fails until CurrentTimespanEndTime passes. On a fresh save the start is
			// tick 0, so the window has long expired.
			if (DateTime.UtcNow.Ticks > CurrentTimespanEndTime || VideosRewardsThisTimespan < VideoRewardsMaxPerTimespan)
			{
				// Before any video the stored tick is 0 (year 1), so the timeout has already
				// passed.
				var lastVideoTime = new DateTime(LastVideoWatchedTime, DateTimeKind.Utc);
				var nextAvailable = lastVideoTime + InterVideoTimeout;

				return nextAvailable <= DateTime.UtcNow;
			}

			return false;
		}

		public void OnVideoWatched()
		{
			if (!Initialised)
			{
				Debug.LogError("VideoRewards2Manager has not been initialised");
				return;
			}

			var currentTime = DateTime.UtcNow;
			// If the clock has moved backwards, the watch is neither counted nor recorded.
			if (LastVideoWatchedTime > currentTime.Ticks)
			{
				Debug.LogError("LastVideoWatchedTime is in the future");
				return;
			}

			LastVideoWatchedTime = currentTime.Ticks;

			// When the previous window has ended, a new window starts at this video and its count
			// is reset.
			if (currentTime.Ticks > CurrentTimespanEndTime)
			{
				CurrentTimespanStartTime = currentTime.Ticks;
				VideosRewardsThisTimespan = 0;
			}

			VideosRewardsThisTimespan++;

			// Counting past the maximum only logs an error; the higher count is already stored.
			if (VideosRewardsThisTimespan > VideoRewardsMaxPerTimespan)
			{
				Debug.LogError("Watched " + VideosRewardsThisTimespan + " / " + VideoRewardsMaxPerTimespan + " videos now");
				return;
			}

			Debug.Log("Watched " + VideosRewardsThisTimespan + " / " + VideoRewardsMaxPerTimespan + " videos now");
		}

		public long CurrentTimespanStartTime
		{
			get { return (long)GetValue(CurrentTimespanStartTimeKey, 0L); }
			private set { SetValue(CurrentTimespanStartTimeKey, value); }
		}

		public long CurrentTimespanEndTime
		{
			// Derived rather than stored, so a different timespan passed to Initialize moves the
			// end of the current window.
			get { return (new DateTime(CurrentTimespanStartTime, DateTimeKind.Utc) + VideoRewardsTimespan).Ticks; }
		}

		public long LastVideoWatchedTime
		{
			get { return (long)GetValue(LastVideoWatchedTimeKey, 0L); }
			private set { SetValue(LastVideoWatchedTimeKey, value); }
		}

		public int VideosRewardsThisTimespan
		{
			// Convert.ToInt32 accepts any boxed numeric type, unlike a direct (int) cast.
			get { return Convert.ToInt32(GetValue(VideosWatchedThisTimespanKey, 0)); }
			private set { SetValue(VideosWatchedThisTimespanKey, value); }
		}

		public float RemainingVideoUnlockSeconds
		{
			// Seconds left until UnlockStartTime plus VideoUnlockTimespan, clamped at 0; an unlock
			// of 600 s started 450 s ago gives 150.
			get { return Mathf.Max((float)UnlockStartTime.Add(VideoUnlockTimespan).Subtract(DateTime.UtcNow).TotalSeconds, 0); }
		}

		public bool VideoWatchingUnlocked
		{
			// Unlocked once the remaining time has clamped to 0; Approximately compares the float
			// instead of using ==.
			get { return IsAvailableOnPlatform && Mathf.Approximately(RemainingVideoUnlockSeconds, 0); }
		}
		
		public bool IsAvailableOnPlatform
		{
			get
			{
				return true;
			}
		}

		protected override void OnNewGameState()
		{
			// In new games start them off having to wait for the unlock period
			SetValue(UnlockStartTimeKey, DateTime.UtcNow.ToBinary());
		}

		protected override string GetStorageKey()
		{
			return StorageKey;
		}

		protected override StorageLifecycle GetLifecycle()
		{
			return StorageLifecycle.Forever;
		}

		private void OnNewGame()
		{
			// Same reset as OnNewGameState, stored with ToBinary so that UnlockStartTime can read
			// it back with FromBinary.
			SetValue(UnlockStartTimeKey, DateTime.UtcNow.ToBinary());
		}

		#region Private Methods
		
		private DateTime UnlockStartTime
		{
			get
			{
				// Handle the old save state case
				if (!ContainsValue(UnlockStartTimeKey))
				{
					// Backdates the start by a full unlock period, so such saves are unlocked at
					// once.
					SetValue(UnlockStartTimeKey, DateTime.UtcNow.Subtract(VideoUnlockTimespan).ToBinary());
				}
				// The key is ensured above, so the default here only applies if storage fails; the
				// cast needs a value boxed as long.
				return DateTime.FromBinary((long)GetValue(UnlockStartTimeKey, DateTime.UtcNow.ToBinary()));
			}
		}
		#endregion

		#region Constants
		private const string StorageKey = "VideoRewards2";
		private const string CurrentTimespanStartTimeKey = "CurrentTimespanStartTime";
		private const string LastVideoWatchedTimeKey = "LastVideoWatchedTime";
		private const string VideosWatchedThisTimespanKey = "VideosWatchedThisTimespan";
		private const string UnlockStartTimeKey = "UnlockStartTime";
		#endregion
	}
}

/*
 * Keeps persistent ad state in one singleton: the paying-user flag, server-supplied ad settings
 * and a full-screen flag. On construction it polls every 0.5 s until the game's web service is
 * available. It then registers PullAdSettings as the pull-request-completed handler and runs it
 * once, so the server settings named by InterstitialSettings are copied into storage after each
 * pull. PullRequestIfAvailable forces a pull and retries every 3 s through a clock timer while the
 * service is down.
 */
using System;
using IXBERO.Core;
using IXBERO.Storage;
using UnityEngine;

namespace LanvoRix.Ads {
	public sealed class SharedAdState : StatefulSingleton<SharedAdState> {
		private static IGameInterface _gameInterface;

		/// <summary>
		/// Resolved lazily from the ServiceLocator on first access and cached; if Find returns
		/// null, the lookup repeats on the next access.
		/// </summary>
		public static IGameInterface gameInterface {
			get {
				if (_gameInterface == null) {
					_gameInterface = ServiceLocator.Find<IGameInterface>();
				}
				return _gameInterface;
			}
		}
		
		private const string IsPayingUserKey = "IsPayingUser";
		private const string UserIdKey = "UserId";

		public bool IsPayingUser {
			get {
				// A missing key, or any stored value other than a boxed true, reads as false.
				return Equals(true, GetValue(IsPayingUserKey));
			}
			set {
				SetValue(IsPayingUserKey, value);
			}
		}
		
		private Timer _pullRequestTimer;
		private Timer _registerHandlerTimer;
		
		public bool fullScreenAdShowing;

		public SharedAdState() {
			RegisterPullRequestFinishedHandler();
		}

		// If webservice is not availabe, polls until available
		public void PullRequestIfAvailable() {
			if (gameInterface.IsWebServiceAvailable()) {
				gameInterface.ForcePullRequest();
				// After a successful pull, any retry timer started by PullRequestLater is
				// cancelled so the polling stops.
				if (_pullRequestTimer != null) {
					_pullRequestTimer.Cancel();
					_pullRequestTimer = null;
				}
			}
			else {
				PullRequestLater();
			}
		}

		public void PullRequestLater() {
			if (_pullRequestTimer == null) {
				// Only one retry timer exists at a time, so repeated calls while one is pending do
				// nothing; it is created with a 3-second start delay and a 3-second interval.
				_pullRequestTimer = TimerManager.Instance.CreateClockTimer(DateTime.UtcNow + TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(3), PullRequestIfAvailable);
			}
		}
		
		public int GetInt(string key, int defaultValue)
		{
			// Accepts stored ints and numeric strings: a stored 5 or "5" gives 5, while "abc" or
			// 5.0f logs a warning and returns defaultValue.
			var value = GetValue(key, defaultValue);

			if (ReferenceEquals(value, null))
				return defaultValue;

			if (value is int)
				return (int) value;

			if (value is string) {
				try {
					// A parse failure is swallowed so the method falls through to the warning and
					// the default.
					return int.Parse((string)value);
				}
				catch {
				}
			}

			Debug.LogWarning( string.Format("Unable to get int for key {0}, returning default {1}.", key, defaultValue));

			return defaultValue;
		}

		public string GetString(string key, string defaultValue)
		{
			var value = this.GetValue(key, defaultValue);

			if (ReferenceEquals(value, null))
				return defaultValue;

			// Non-string values are converted with ToString, so a stored int 7 returns "7".
			return value.ToString();
		}
		
		private void PullAdSettings() {
			var settings = gameInterface.GetServerSettings();
			if (settings == null) {
				Debug.LogWarning("Server settings is null.");
				return;
			}

			// Only the keys listed in WebserviceSettingKeys are copied, and keys missing from this
			// response keep their earlier stored values.
			var keys = SettingsObject<InterstitialSettings>.Instance.WebserviceSettingKeys;
			foreach (var key in keys) {
				if (settings.ContainsKey(key)) {
					SetValue(key, settings[key]);
				}
			}
			if (settings.ContainsKey(IsPayingUserWebServiceKey)) {
				// Only the exact strings "true" and "false" change the flag; a bool true or "True"
				// leaves IsPayingUser unchanged.
				if (Equals("true", settings[IsPayingUserWebServiceKey])) {
					IsPayingUser = true;
				}
				else if (Equals("false", settings[IsPayingUserWebServiceKey])) {
					IsPayingUser = false;
				}
			}
		}

		private const string IsPayingUserWebServiceKey = "is_paying_user";
		
		private void RegisterPullRequestFinishedHandler() {
			if (gameInterface.IsWebServiceAvailable()) {
				// After registration PullAdSettings runs after every completed pull, and the
				// direct call applies the settings already held.
				gameInterface.RegisterPullRequestCompletedHandler(PullAdSettings);
				PullAdSettings();
				if (_registerHandlerTimer != null) {
					_registerHandlerTimer.Cancel();
					_registerHandlerTimer = null;
				}
			}
			else if (_registerHandlerTimer == null) {
				// Retries every 0.5 s until the service is up; the branch above cancels this timer
				// once registration succeeds.
				_registerHandlerTimer = TimerManager.Instance.CreateClockTimer(DateTime.UtcNow + TimeSpan.FromSeconds(0.5), TimeSpan.FromSeconds(0.5), RegisterPullRequestFinishedHandler);
			}
		}

		/// <summary>
		/// Nothing is reset on a new game, so the paying status and ad settings carry over.
		/// </summary>
		protected override void OnNewGameState() {
		}

		protected override string GetStorageKey() {
			return this.GetType().Name;
		}

		protected override StorageLifecycle GetLifecycle()
		{
			return StorageLifecycle.Forever;
		}
	}
}

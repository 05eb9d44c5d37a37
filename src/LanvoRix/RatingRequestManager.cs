using System;
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Storage;
using UnityEngine;

namespace LanvoRix
{
	/// <summary>
	/// Asks for a rating at most once per build version, and never again once the player agreed;
	/// agreeing opens the app's store page. What is asked is saved in the Forever storage.
	/// </summary>
	public abstract class RatingRequestManager : IRatingRequestManager
	{
		const string StorageKey = "RatingRequest";
		const string AskedBuildKey = "AskedBuild";
		const string RatedKey = "Rated";

		readonly INativeBindings _nativeBindings;
		readonly string _appID;
		readonly int _buildVersion;

		protected RatingRequestManager(MonoBehaviour anyMonobehaviour, INativeBindings nativeBindings, string appID, int buildVersion)
		{
			_nativeBindings = nativeBindings;
			_appID = appID;
			_buildVersion = buildVersion;
		}

		static Dictionary<string, object> State
		{
			get { return Storage.Get(StorageLifecycle.Forever).GetDictionary(StorageKey); }
		}

		public void RequestRating()
		{
			if (State.GetBoolean(RatedKey, false) || State.GetInt(AskedBuildKey, 0) >= _buildVersion)
				return;

			State[AskedBuildKey] = _buildVersion;
			ShowRatingRequestPopup(rate =>
			{
				if (!rate)
					return;
				State[RatedKey] = true;
				_nativeBindings.OpenStorePage(_appID);
			});
		}

		/// <summary>
		/// Asks the player; answerCallback hears whether the player will rate the game.
		/// </summary>
		protected abstract void ShowRatingRequestPopup(Action<bool> answerCallback);
	}
}

/*
 * Runs a daily hunt for hot air balloons across island visits. For each install id it decides
 * whether a balloon appears on each island, and it pays a reward when one is collected. Per-id
 * records remember which island got the balloon and which were rejected, so the same island gives
 * the same answer within a day. A daily counter caps collections, and UpdateBalloonLimit resets
 * the counter and all records when the calendar date changes. The counter, date and records are
 * saved; the festival needed to pay rewards arrives through the constructor or, after loading,
 * through ResolveDependencies.
 */
using System;
using System.Collections.Generic;
using PELNEZA;
using PELNEZA.Translation;
using IXBERO.Core;
using TOCI.ExtensionMethods;
using UnityEngine;

namespace PELNEZAFestivalSystem {
	public class FestivalFindHotAirBalloons : FestivalActivity {
		/// <summary>
		/// Per-install record for the current day: the one island chosen to hold a balloon (empty
		/// when none), the islands already rejected, and whether the balloon was collected.
		/// </summary>
		public class VisitedIslandData : ICanSerialize {
			const string InstallUuidKey = "uuid";
			const string BalloonCollectedKey = "collected";
			const string IslandWithBalloonKey = "islandWith";
			const string IslandsWithoutBalloonKey = "islandsWithout";

			StorageDictionary _storage;

			public VisitedIslandData(string installUuid) {
				InstallUuid = installUuid;
				BalloonCollected = false;

				IslandWithBalloon = string.Empty;
				IslandsWithoutBalloon = new List<string>();
			}

			public VisitedIslandData(StorageDictionary storage) {
				_storage = storage;

				InstallUuid = _storage.Get(InstallUuidKey, string.Empty);
				// A saved record with no collected flag loads as collected, so it spawns no
				// further balloon.
				BalloonCollected = _storage.Get(BalloonCollectedKey, true);
				IslandWithBalloon = _storage.Get(IslandWithBalloonKey, string.Empty);
				IslandsWithoutBalloon = _storage.GetList<string>(IslandsWithoutBalloonKey);
			}

			public string InstallUuid { get; private set; }
			public string IslandWithBalloon { get; set; }
			public List<string> IslandsWithoutBalloon { get; set; }
			public bool BalloonCollected { get; set; }

			public StorageDictionary Serialize() {
				// Reuses the storage it was loaded from, writing the current values over it.
				if (_storage == null)
					_storage = new StorageDictionary();

				_storage.Set(InstallUuidKey, InstallUuid);
				_storage.Set(BalloonCollectedKey, BalloonCollected);
				_storage.Set(IslandWithBalloonKey, IslandWithBalloon);
				_storage.Set(IslandsWithoutBalloonKey, IslandsWithoutBalloon);

				return _storage;
			}
		}

		public class Dependencies : IDependencies {
			public Dependencies(Festival festival) {
				Festival = festival;
			}

			public Festival Festival {
				get;
				private set;
			}
		}

		const string NumberOfBalloonsCollectedKey = "numberOfBalloonsCollected";
		const string LastBalloonLimitUpdateKey = "lastLimitUpdate";
		const string VisitedIslandDataKey = "visited";

		int _numberOfBalloonsCollected;
		DateTime _lastBalloonLimitUpdate;
		Festival _festival;
		FestivalFindHotAirBalloonsProperties _properties;
		List<VisitedIslandData> _visitedIslands;

		public FestivalFindHotAirBalloons(FestivalFindHotAirBalloonsProperties properties, Festival festival) : base(properties) {
			_properties = properties;
			_festival = festival;

			_visitedIslands = new List<VisitedIslandData>();
			// DateTime.MinValue.Date never equals today, so the first limit check resets the
			// counter and stamps today's date.
			_lastBalloonLimitUpdate = DateTime.MinValue.Date;
			_numberOfBalloonsCollected = 0;
		}

		public FestivalFindHotAirBalloons(StorageDictionary storage, FestivalFindHotAirBalloonsProperties festivalBalloonsProperties) : base(storage, festivalBalloonsProperties) {
			_properties = festivalBalloonsProperties;

			_numberOfBalloonsCollected = storage.Get(NumberOfBalloonsCollectedKey, 0);
			_lastBalloonLimitUpdate = storage.GetDateTime(LastBalloonLimitUpdateKey, DateTime.MinValue.Date);
			_visitedIslands = storage.GetModels(VisitedIslandDataKey, s => new VisitedIslandData(s));
		}

		public override FestivalActivityType Type => FestivalActivityType.FindHotAirBalloons;

		/// <summary>
		/// Reading this property can reset the daily state as a side effect, including clearing the
		/// visited records.
		/// </summary>
		public bool MayCollectBalloon {
			get {
				UpdateBalloonLimit();
				return _numberOfBalloonsCollected < _properties.DailyBalloonLimit;
			}
		}

		public FestivalCurrencies CollectBalloon(string installUUID) {
			if (MayCollectBalloon) {
				// The counter rises and the record is marked collected only when Earn returns an
				// empty result. That result is returned either way, and an empty
				// FestivalCurrencies is returned once the daily limit is reached.
				FestivalCurrencies rewardedCurrencies = _festival.Wallet.Earn(_properties.BalloonReward, this);
				if (rewardedCurrencies.IsEmpty()) {
					++_numberOfBalloonsCollected;
					var visitedData = FindVisitedData(installUUID);
					if (visitedData != null)
						visitedData.BalloonCollected = true;
				}
				return rewardedCurrencies;
			} else {
				return new FestivalCurrencies();
			}
		}

		public bool MaySpawnBalloon(string installUUID, Island island) {
			if (!MayCollectBalloon)
				return false;

			var visitedData = FindVisitedData(installUUID);
			// A first visit by this install creates and stores an empty record.
			if(visitedData == null) {
				visitedData = new VisitedIslandData(installUUID);
				_visitedIslands.Add(visitedData);
			}
			if (visitedData.BalloonCollected)
				return false;

			string islandName = island.GetSceneName();

			// Earlier answers are cached, so revisiting an island repeats its first result.
			if (visitedData.IslandWithBalloon == islandName)
				return true;
			if (visitedData.IslandsWithoutBalloon.Contains(islandName))
				return false;

			// A new island is picked only when this install has no balloon island yet, fewer
			// records than DailyBalloonLimit already hold one, and a random roll in [0,1] falls
			// below FindBalloonChance. With a chance of 0.3, a roll of 0.2 picks the island, while
			// a roll of 0.5 adds it to the rejected list.
			bool targetIsland = string.IsNullOrEmpty(visitedData.IslandWithBalloon) && CountIslandsWithBalloon() < _properties.DailyBalloonLimit && (_properties.FindBalloonChance > UnityEngine.Random.Range(0f, 1f));

			if (targetIsland) {
				visitedData.IslandWithBalloon = islandName;
			} else {
				visitedData.IslandsWithoutBalloon.Add(islandName);
			}

			return targetIsland;
		}

		void UpdateBalloonLimit() {
			DateTime today = DateTimeWrapper.Now.Date;
			// Compares calendar dates only, so the reset happens on the first check after the date
			// given by DateTimeWrapper.Now changes.
			if( _lastBalloonLimitUpdate.Date != today ) {
				_numberOfBalloonsCollected = 0;
				_lastBalloonLimitUpdate = today;
				_visitedIslands = new List<VisitedIslandData>();
			}
		}

		VisitedIslandData FindVisitedData(string installUuid) {
			return _visitedIslands.Find(visited => visited.InstallUuid == installUuid);
		}

		/// <summary>
		/// Counts records, not islands, since each record holds at most one balloon island.
		/// </summary>
		int CountIslandsWithBalloon() {
			int numIslands = 0;
			for (int i = 0, n = _visitedIslands.Count; i < n; i++) {
				if (!string.IsNullOrEmpty(_visitedIslands[i].IslandWithBalloon))
					++numIslands;
			}

			return numIslands;
		}

		public override StorageDictionary Serialize() {
			StorageDictionary storage = base.Serialize();
			storage.Set(NumberOfBalloonsCollectedKey, _numberOfBalloonsCollected);
			storage.Set(LastBalloonLimitUpdateKey, _lastBalloonLimitUpdate);
			storage.Set(VisitedIslandDataKey, _visitedIslands);
			return storage;
		}

		public override void ResolveDependencies(IDependencies dependencies) {
			base.ResolveDependencies(dependencies);

			var festivalBalloonsDependencies = (Dependencies)dependencies;
			_festival = festivalBalloonsDependencies.Festival;
		}
	}
}

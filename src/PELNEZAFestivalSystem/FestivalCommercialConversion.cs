/*
 * Holds the state of the commercial conversion activity. It counts conversions against an optional
 * cap, remembers whether the intro message was shown, and offers a video ad that boosts
 * production. The conversion count and intro flag are saved and restored. The icon counter is kept
 * only in memory and starts at zero after loading. Icons are limited through PushConversionIcon
 * and PopConversionIcon, and only popping raises ConversionIconCountChangedEvent.
 */
using UnityEngine;
using PELNEZA;
using IXBERO.Core;

namespace PELNEZAFestivalSystem {
	// Player can pay festival currency to turn a commercial building into a festival producer
	public class FestivalCommercialConversion : FestivalActivity {
		public delegate void ConversionIconCountChangedEventHandler();

		public event ConversionIconCountChangedEventHandler ConversionIconCountChangedEvent;

		/// <summary>
		/// PushConversionIcon refuses once the count reaches this, so at most one icon is counted
		/// at a time.
		/// </summary>
		const int MaxConversionIcons = 1;
		const string IntroMessageShownKey = "IntroMessageShown";
		const string ConversionCountKey = "ConversionCount";

		int _conversionCount;
		int _conversionIconCount;

		public FestivalCommercialConversion(FestivalCommercialConversionProperties festivalCommercialConversionProperties) : base(festivalCommercialConversionProperties) {
			Props = festivalCommercialConversionProperties;
			IntroMessageShown = false;
			_conversionCount = 0;
		}

		public FestivalCommercialConversion(StorageDictionary storage, FestivalCommercialConversionProperties festivalCommercialConversionProperties) : base(storage, festivalCommercialConversionProperties) {
			Props = festivalCommercialConversionProperties;
			IntroMessageShown = _storage.Get(IntroMessageShownKey, false);
			_conversionCount = _storage.Get(ConversionCountKey, 0);
		}

		void FireConversionIconCountChangedEvent() {
			if(ConversionIconCountChangedEvent != null)
				ConversionIconCountChangedEvent();
		}

		public void MarkIntroMessageAsShown() {
			IntroMessageShown = true;
		}

		public string GetFestivalIconName() {
			return Props.WalletCurrency.Name;
		}

		public void IncreaseConversionCount() {
			++_conversionCount;
		}

		/// <summary>
		/// Returns false without changing anything when the cap is reached; a successful push
		/// raises no event.
		/// </summary>
		public bool PushConversionIcon() {
			if (!MaxConversionIconsReached) {
				++_conversionIconCount;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Pass silent to lower the count without notifying listeners.
		/// </summary>
		public void PopConversionIcon(bool silent = false) {
			--_conversionIconCount;
			if (!silent)
				FireConversionIconCountChangedEvent();
		}

		/// <summary>
		/// Returns false and skips the ad when boosting is disabled in the properties or the ad
		/// manager is not ready. Otherwise it returns whatever ShowAd returns, and the callback
		/// gets ShowAd's two flags.
		/// </summary>
		public bool ShowVideoToBoostProduction(System.Action<bool, bool> callback) {
			if(!ProductionBoostVideoAvailable) {
				Debug.LogWarning("Cannot boost current production.");
				return false;
			}

			return SingletonMonobehaviour<PELNEZA.FestivalVideoAdsManager>.Instance.ShowAd(callback);
		}

		public override FestivalActivityType Type => FestivalActivityType.CommercialConversion;

		public FestivalCommercialConversionProperties Props {
			get;
			private set;
		}

		/// <summary>
		/// A MaxConversions of 0 means no cap. With MaxConversions 3, the third
		/// IncreaseConversionCount makes this true.
		/// </summary>
		public bool MaxConversionsReached => Props.MaxConversions != 0 && _conversionCount >= Props.MaxConversions;

		public bool MaxConversionIconsReached => _conversionIconCount >= MaxConversionIcons;

		public bool IntroMessageShown {
			get;
			private set;
		}

		public bool ProductionBoostVideoAvailable => Props.ProductionBoostAvailable && SingletonMonobehaviour<PELNEZA.FestivalVideoAdsManager>.Instance.IsReady;

		public override PELNEZA.StorageDictionary Serialize() {
			_storage = base.Serialize();
			_storage.Set(IntroMessageShownKey, IntroMessageShown);
			_storage.Set(ConversionCountKey, _conversionCount);

			return _storage;
		}
	}
}

/*
 * Builds festival activity objects from their property type string. An activity is either created
 * fresh from properties plus the running festival, or restored from saved storage. A fresh
 * activity gets the festival or its wallet through its constructor. A restored one is built from
 * storage alone and only receives them when ResolveFestivalActivityDependencies is called with the
 * festival afterwards. All three methods switch on the same nine type strings and throw
 * NotImplementedException for any other string, so a new activity type needs a case in each of
 * them.
 */
using System;
using IXBERO.Core;

namespace PELNEZAFestivalSystem {
	public sealed class FestivalActivityFactory : LanvoRix.Singleton<FestivalActivityFactory>, IFestivalActivityFactory {

		/// <summary>
		/// Casts the properties to the concrete subtype matching Type. A properties object whose
		/// Type string does not fit its class fails the cast with InvalidCastException.
		/// </summary>
		public FestivalActivity CreateActivity(FestivalActivityProperties festivalActivityProperties, Festival festival) {
			switch(festivalActivityProperties.Type) {
				case "festivalBalloons": return new FestivalBalloons((FestivalBalloonsProperties)festivalActivityProperties);
				case "festivalHintBalloons": return new FestivalHintBalloons((FestivalHintBalloonsProperties)festivalActivityProperties);
				case "festivalCommercialConversion": return new FestivalCommercialConversion((FestivalCommercialConversionProperties)festivalActivityProperties);
				case "festivalTokenGenerator": return new FestivalTokenGenerator((FestivalTokenGeneratorProperties)festivalActivityProperties);
				// The type string differs from the class name here: "festivalExchangeForTokens"
				// builds a FestivalCurrenciesExchange.
				case "festivalExchangeForTokens": return new FestivalCurrenciesExchange((FestivalCurrenciesExchangeProperties)festivalActivityProperties);
				case "festivalFindHotAirBalloons": return new FestivalFindHotAirBalloons((FestivalFindHotAirBalloonsProperties)festivalActivityProperties, festival);
				case "festivalCharacterMessage": return new FestivalCharacterMessage((FestivalCharacterMessageProperties)festivalActivityProperties, festival);
				case "festivalCharacterDeliveryIntroMessage": return new FestivalCharacterDeliveryIntroMessage((FestivalCharacterDeliveryIntroMessageProperties)festivalActivityProperties, festival);
				case "festivalVideoWatching": return new FestivalVideoWatching((FestivalVideoWatchingProperties)festivalActivityProperties, festival.Wallet);
			}

			throw new NotImplementedException($"Missing FestivalActivity creation for '{festivalActivityProperties.Type}'");
		}

		public FestivalActivity CreateActivity(PELNEZA.StorageDictionary storage, Properties properties) {
			// The saved value under FestivalActivityBaseKey, or "unknown" when it is absent, is
			// used to look up the properties object. Its Type then picks the case, so a save whose
			// properties match no case ends in the throw below.
			var festivalActivityProperties = properties.GetProperties<FestivalActivityProperties>(storage.Get(FestivalActivity.FestivalActivityBaseKey, "unknown"));
			switch(festivalActivityProperties.Type) {
				case "festivalBalloons": return new FestivalBalloons(storage, (FestivalBalloonsProperties)festivalActivityProperties);
				case "festivalHintBalloons": return new FestivalHintBalloons(storage, (FestivalHintBalloonsProperties)festivalActivityProperties);
				case "festivalCommercialConversion": return new FestivalCommercialConversion(storage, (FestivalCommercialConversionProperties)festivalActivityProperties);
				case "festivalTokenGenerator": return new FestivalTokenGenerator(storage, (FestivalTokenGeneratorProperties)festivalActivityProperties);
				case "festivalExchangeForTokens": return new FestivalCurrenciesExchange(storage, (FestivalCurrenciesExchangeProperties)festivalActivityProperties);
				case "festivalFindHotAirBalloons": return new FestivalFindHotAirBalloons(storage, (FestivalFindHotAirBalloonsProperties)festivalActivityProperties);
				case "festivalCharacterMessage": return new FestivalCharacterMessage(storage, (FestivalCharacterMessageProperties)festivalActivityProperties);
				case "festivalCharacterDeliveryIntroMessage": return new FestivalCharacterDeliveryIntroMessage(storage, (FestivalCharacterDeliveryIntroMessageProperties)festivalActivityProperties);
				case "festivalVideoWatching": return new FestivalVideoWatching(storage, (FestivalVideoWatchingProperties)festivalActivityProperties);
			}

			throw new NotImplementedException($"Missing FestivalActivity creation for '{festivalActivityProperties.Type}'");

		}

		/// <summary>
		/// Hands each activity what it needs after construction: the festival itself for hot air
		/// balloon finding and the two character message types, only the festival wallet for video
		/// watching, and null for the five types that need nothing. Each activity's
		/// ResolveDependencies casts the object back to its own Dependencies class, so the case
		/// chosen here must match the activity's type.
		/// </summary>
		public void ResolveFestivalActivityDependencies(FestivalActivity festivalActivity, Festival festival) {
			PELNEZA.IDependencies festivalActivityDependencies;

			switch(festivalActivity.PropertiesType) {
				case "festivalFindHotAirBalloons":
					festivalActivityDependencies = new FestivalFindHotAirBalloons.Dependencies(festival);
					break;

				case "festivalCharacterMessage":
					festivalActivityDependencies = new FestivalCharacterMessage.Dependencies(festival);
					break;
				
				case "festivalCharacterDeliveryIntroMessage":
					festivalActivityDependencies = new FestivalCharacterDeliveryIntroMessage.Dependencies(festival);
					break;

				case "festivalVideoWatching":
					festivalActivityDependencies = new FestivalVideoWatching.Dependencies(festival.Wallet);
					break;

				case "festivalBalloons":
				case "festivalHintBalloons":
				case "festivalCommercialConversion":
				case "festivalTokenGenerator":
				case "festivalExchangeForTokens":
					festivalActivityDependencies = null;
					break;

				default:
					throw new NotImplementedException($"Missing FestivalActivityDependencies creation for '{festivalActivity.PropertiesType}'");
			}

			// Called even when the dependencies are null, so the base ResolveDependencies runs for
			// every known type.
			festivalActivity.ResolveDependencies(festivalActivityDependencies);
		}
	}
}

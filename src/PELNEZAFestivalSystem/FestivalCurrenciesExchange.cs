/*
 * Wraps the currencies-exchange properties as a festival activity with no state of its own, so
 * saving writes only what the base class stores and restoring only re-reads its properties.
 */
using System;
using PELNEZA;
using UnityEngine;

namespace PELNEZAFestivalSystem {
	public class FestivalCurrenciesExchange : FestivalActivity {

		public FestivalCurrenciesExchange(FestivalCurrenciesExchangeProperties festivalCurrenciesExchangeProperties) : base(festivalCurrenciesExchangeProperties) {
			Props = festivalCurrenciesExchangeProperties;
		}

		public FestivalCurrenciesExchange(StorageDictionary storage, FestivalCurrenciesExchangeProperties festivalCurrenciesExchangeProperties) : base(storage, festivalCurrenciesExchangeProperties) {
			Props = festivalCurrenciesExchangeProperties;
		}

		public override FestivalActivityType Type => FestivalActivityType.FestivalCurrenciesExchange;

		public FestivalCurrenciesExchangeProperties Props { get; private set; }

		public override StorageDictionary Serialize() {
			_storage = base.Serialize();

			return _storage;
		}
	}
}

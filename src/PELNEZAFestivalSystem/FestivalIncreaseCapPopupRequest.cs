/*
 * Carries the festival and the currency whose wallet cap is to be raised into
 * FestivalIncreaseCapPopupState. That state passes the request to the view to build the offer.
 */
namespace PELNEZAFestivalSystem {

    public class FestivalIncreaseCapPopupRequest : PopupRequest {
        public FestivalIncreaseCapPopupRequest(Festival festival, FestivalCurrencyType currencyType) : base(typeof(FestivalIncreaseCapPopupState), false) {
            Festival = festival;
            CurrencyType = currencyType;
        }

        public Festival Festival {
            get;
            private set;
        }

        public FestivalCurrencyType CurrencyType { get; private set; }
    }
}

/*
 * Drives the popup that turns a commercial festival building into a festival building. OpenPopup
 * keeps the building from the request and fills the view. It must run before
 * ConvertToFestivalBuilding or CanConvertToFestivalBuilding, because both read that stored
 * building.
 */
namespace PELNEZAFestivalSystem {
    public class FestivalCommercialConversionPopupState : PopupBaseState {

        private CommercialFestivalBuilding _commercialFestivalBuilding;

        public FestivalCommercialConversionPopupState() {
        }

        public override void OpenPopup(PopupRequest request) {
            base.OpenPopup(request);
            var commercialPopupRequest = (FestivalCommercialConversionPopupRequest)request;
            this._commercialFestivalBuilding = commercialPopupRequest.CommercialFestivalBuilding;
            var commercialConversionView = (FestivalCommercialConversionPopupView)this.View;
            commercialConversionView.UpdateInfo(commercialPopupRequest.CommercialConversionProperties);
        }

        /// <summary>
        /// Returns true only when the building's own conversion succeeds. If the spend check fails
        /// and reports a missing currency, it opens the insufficient-currency popup. That popup's
        /// close action closes this popup and then asks for the Exchange tab if available. In every
        /// case other than a successful conversion it returns false, so the view leaves this popup
        /// open.
        /// </summary>
        public bool ConvertToFestivalBuilding() {
            FestivalCurrency missingCurrency;
            if (_commercialFestivalBuilding.CanSpendToConvertToFestivalBuilding(out missingCurrency)) {
                return _commercialFestivalBuilding.ConvertToFestivalBuilding();
            } else if (missingCurrency != null) {
                FestivalCommercialConversionPopupState conversionPopup = this;
                PopupManager.Instance.RequestPopup(new FestivalInsufficientCurrencyPopupRequest(missingCurrency, onCloseAction: () => {
                    if (conversionPopup != null) {
                        conversionPopup.ClosePopup();
                    }
                    FestivalPopupRequest.DoRequestIfAvailable(FestivalPopupTab.Exchange);
                }));
            }
            return false;
        }

        public bool CanConvertToFestivalBuilding => _commercialFestivalBuilding.CanConvertToFestivalBuilding;
    }
}

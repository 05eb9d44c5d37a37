/*
 * Carries the commercial festival building and its conversion properties into
 * FestivalCommercialConversionPopupState. That state reads both when the popup opens, and the
 * request names the state type in its base call.
 */
namespace PELNEZAFestivalSystem {
    public class FestivalCommercialConversionPopupRequest : PopupRequest {

        public FestivalCommercialConversionPopupRequest(CommercialFestivalBuilding commercialFestivalBuilding, FestivalCommercialConversionProperties commercialConversionProperties) : base(typeof(FestivalCommercialConversionPopupState),true) {
            this.CommercialFestivalBuilding = commercialFestivalBuilding;
            this.CommercialConversionProperties = commercialConversionProperties;
        }

        public CommercialFestivalBuilding CommercialFestivalBuilding { get; private set; }
        public FestivalCommercialConversionProperties CommercialConversionProperties { get; private set; }

    }
}

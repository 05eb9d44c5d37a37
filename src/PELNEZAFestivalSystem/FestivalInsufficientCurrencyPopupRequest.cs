/*
 * Builds a generic message popup for a missing festival currency. The title names the currency,
 * and the body gives the missing amount together with the currency's name. The button uses the ok
 * text, and the icon is that currency's asset. The optional close action is passed straight to the
 * generic request.
 */
using PELNEZA.Translation;

namespace PELNEZAFestivalSystem {

    public class FestivalInsufficientCurrencyPopupRequest : GenericPopupRequest {

        public FestivalInsufficientCurrencyPopupRequest(FestivalCurrency missingCurrency, System.Action onCloseAction = null) : 
            base(Localization.Format(Localization.Key("insufficient_currency"), Localization.Key(missingCurrency.FestivalCurrencyType.ToLocalizationKey())),
                 Localization.Format(Localization.Key("need_more_currency"), Localization.Integer(missingCurrency.Amount), Localization.Key(missingCurrency.FestivalCurrencyType.ToLocalizationKey())),
                 Localization.Key("ok"),
                 null,
                 FestivalCurrencyAssetCollection.Instance.GetAsset(missingCurrency),
                 onCloseAction,
                 null,
                 onCloseAction,
                 true,
                 false) {
        }
    }
}

/*
 * Shows the conversion offer and forwards the convert button to the popup state. The state calls
 * UpdateInfo when the popup opens. One properties object then supplies the character portrait and
 * name, the message, the currency the building earns, and the conversion cost icon and amount.
 */
using IXBERO.Core;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem {
    public class FestivalCommercialConversionPopupView : PopupBaseView {

        [SerializeField]
        private Image _characterIcon;
        [SerializeField]
        private LocalizedText _characterNameLabel;
        [SerializeField]
        private LocalizedText _messageLabel;
        [SerializeField]
        private Image _profitCurrencyIcon;
        [SerializeField]
        private Image _convertCostIcon;
        [SerializeField]
        private LocalizedText _convertCostLabel;

        public void UpdateInfo(FestivalCommercialConversionProperties commercialConversionProperties) {
            var character = SingletonMonobehaviour<FestivalCharacterAssetCollection>.Instance.GetAsset(commercialConversionProperties.Character);
            var assetCollection = SingletonMonobehaviour<FestivalCurrencyAssetCollection>.Instance;
            _characterIcon.sprite = character.CharacterSprite;
            _characterNameLabel.LocalizedString = character.ColoredCharacterNameWithColonSpace;
            _messageLabel.LocalizedString = commercialConversionProperties.ConversionMessage.FormattedMessage;

            _profitCurrencyIcon.sprite = assetCollection.GetAsset(commercialConversionProperties.WalletCurrency);
            // The same ConversionCost object gives both the cost icon and the number shown beside
            // it on the next line.
            _convertCostIcon.sprite = assetCollection.GetAsset(commercialConversionProperties.ConversionCost);
            _convertCostLabel.LocalizedString = PELNEZA.Translation.Localization.Integer(commercialConversionProperties.ConversionCost.Amount);
        }

        /// <summary>
        /// Asks the state to convert only when the building reports it can. The popup closes here
        /// only on success; a failed spend is handled by the state's insufficient-currency popup.
        /// </summary>
        public void OnConvertClicked() {
            FestivalCommercialConversionPopupState commercialConversionPopupState = (FestivalCommercialConversionPopupState)State;
            if (commercialConversionPopupState.CanConvertToFestivalBuilding) {
                bool success = commercialConversionPopupState.ConvertToFestivalBuilding();
                if (success) {
                    OnCloseClicked();
                }
            }
        }
    }
}

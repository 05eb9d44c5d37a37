/*
 * One row of the in-progress delivery section. It shows which character wants which festival
 * currency, how much of it the wallet holds against the required amount, and a message that
 * switches from the in-progress text to the success text once that amount is reached. Init stores
 * the delivery and wallet, fills the fixed parts and subscribes to the wallet's balance event,
 * after which every balance change recomputes the progress. Deinit drops the subscription and must
 * run before the view is initialised again; OnDestroy also calls it.
 */
using PELNEZA.Extensions;
using PELNEZA.Translation;
using IXBERO.Core;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem
{
    public class FestivalDeliveryItemView : MonoBehaviour
    {
        [SerializeField]
        private Image _characterImage = null;

        [SerializeField]
        private LocalizedText _characterNameLabel = null;

        [SerializeField]
        private LocalizedText _messageLabel = null;

        [SerializeField]
        private Image _currencyIcon = null;

        [SerializeField]
        private LocalizedText _currencyNameLabel = null;

        [SerializeField]
        private LocalizedText _progressLabel = null;

        [SerializeField]
        private Image _progressBarFill = null;

        [SerializeField]
        private Image _progressCompleted = null;

        [SerializeField]
        private Shadow _characterNameShadow = null;

        [SerializeField]
        private Outline _characterNameOutline = null;

        private FestivalCurrencyType _currencyType;
        private FestivalWallet _wallet;
        private FestivalDeliveryProperties _deliveryProperties;

        /// <summary>
        /// Both messages are captured in Init. The success message is instead read from the
        /// properties on each progress update.
        /// </summary>
        ILocalizedString _inProgressMessage = null;
        ILocalizedString _helperMessage = null;

        private void OnDestroy()
        {
            Deinit();
        }

        /// <summary>
        /// Calling Init again without Deinit adds a second balance subscription, so callers pair
        /// the two.
        /// </summary>
        public void Init(FestivalDeliveryProperties deliveryProps, FestivalWallet wallet)
        {
            FestivalCurrency currency = deliveryProps.Currency;
            _currencyType = currency.FestivalCurrencyType;
            _wallet = wallet;
            _deliveryProperties = deliveryProps;
            _inProgressMessage = deliveryProps.ContentMessageProperties.FormattedMessage;
            _helperMessage = deliveryProps.HelperMessageProperties.FormattedMessage;

            FestivalCharacter character = FestivalCharacterAssetCollection.Instance.GetAsset(deliveryProps.Character);

            _characterImage.sprite = character.CharacterSprite;
            _characterNameLabel.LocalizedString = character.CharacterName;
            _characterNameShadow.effectColor = character.CharacterColor;
            _characterNameOutline.effectColor = character.CharacterColor;

            _currencyIcon.sprite = FestivalCurrencyAssetCollection.Instance.GetAsset(currency);

            _currencyNameLabel.LocalizedString = Localization.Key(_currencyType.ToLocalizationKey());

            _wallet.BalanceChangedEvent += OnBalanceChanged;

            UpdateProgress();
        }

        public void Deinit()
        {
            // The null check makes a second call, or a call before Init, do nothing.
            if (_wallet != null)
            {
                _wallet.BalanceChangedEvent -= OnBalanceChanged;
                _wallet = null;
            }
        }

        public void OnHelpClicked()
        {
            // Uses the currency type and helper message from the last Init; Deinit does not clear
            // them, so this still works after Deinit.
            PopupManager.Instance.RequestPopup(GenericPopupRequest.GetInfoPopup(Localization.Key(_currencyType.ToLocalizationKey()), _helperMessage, FestivalCurrencyAssetCollection.Instance.GetAsset(_currencyType), true));
        }

        private void OnBalanceChanged(FestivalCurrencies oldBalance, FestivalCurrencies newBalance, object earnSource)
        {
            UpdateProgress();
        }

        private void UpdateProgress()
        {
            var currentAmount = _wallet.GetValue(_currencyType);
            var requiredAmount = _deliveryProperties.Currency.Amount;

            // The division is done in double and the bar is capped at full. For example, 30 of 50
            // gives 0.6 and 70 of 50 gives 1.
            _progressBarFill.fillAmount = Mathf.Min(1f, (float)(currentAmount / (double)requiredAmount));

            bool deliveryCompleted = currentAmount >= requiredAmount;

            var requiredAmountLocalized = Localization.Integer(requiredAmount);
            // Once the requirement is met, the label shows the required amount in both places, so
            // 70 of 50 reads as 50 of 50.
            var currentOrRequiredAmountLocalized = deliveryCompleted ? requiredAmountLocalized : Localization.Integer(currentAmount);

            _progressCompleted.gameObject.SetActive(deliveryCompleted);
            _progressLabel.LocalizedString = Localization.Format(Localization.Key("progress"), currentOrRequiredAmountLocalized, requiredAmountLocalized);


            _messageLabel.LocalizedString = deliveryCompleted ? _deliveryProperties.SuccessMessageProperties.FormattedMessage : _inProgressMessage;
        }
    }
}

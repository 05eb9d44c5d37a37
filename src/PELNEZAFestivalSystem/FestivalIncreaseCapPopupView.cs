/*
 * Fills the cap-increase offer for one currency. A button tap is passed to the state with the same
 * festival and currency the offer was built from.
 */
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem {
    class FestivalIncreaseCapPopupView : PopupBaseView {

        [Header("Popup")]
        [SerializeField] private LocalizedText _description;

        [Header("Increase Item")]
        [SerializeField] private LocalizedText _itemTitle;
        [SerializeField] private Image _itemImage;
        [SerializeField] private LocalizedText _itemDescription;
        [SerializeField] private LocalizedText _itemButtonText;

        Festival _festival;
        FestivalCurrencyType _currencyType;

        /// <summary>
        /// Must run before OnGreenButtonClicked, which reuses the stored festival and currency. The
        /// description shows the current soft and hard caps, and the item shows their difference: a
        /// soft cap of 100 and a hard cap of 150 give 50. The button shows the gold cost the state
        /// will spend.
        /// </summary>
        public void CreateItem(FestivalIncreaseCapPopupRequest req) {
            this._festival = req.Festival;
            this._currencyType = req.CurrencyType;

            long softCap = _festival.Wallet.SoftCap.GetValue(_currencyType);
            long hardCap = _festival.Wallet.HardCap.GetValue(_currencyType);
            _description.LocalizedString = Localization.Format(Localization.Key("warehouse.increase_storage_space"),
                Localization.Integer(softCap),
                Localization.Integer(hardCap));

            _itemTitle.LocalizedString = Localization.Key(_currencyType.ToLocalizationKey());
            _itemDescription.LocalizedString = Localization.Format(Localization.Key("fuel_storage_increase"),
                Localization.Integer(hardCap - softCap));
            _itemImage.sprite = FestivalCurrencyAssetCollection.Instance.GetAsset(_currencyType);
            _itemButtonText.LocalizedString = Localization.Integer(_festival.Props.WalletCapIncreaseGoldCost.GetValue(_currencyType));
        }

        public void OnGreenButtonClicked() {
            FestivalIncreaseCapPopupState state = (FestivalIncreaseCapPopupState)State;
            state.IncreaseCap(_festival, _currencyType);
        }
    }

}

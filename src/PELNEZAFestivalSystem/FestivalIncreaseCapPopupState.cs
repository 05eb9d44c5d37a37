/*
 * Opens the cap-increase view from the request, and on confirmation spends gold to lift one
 * currency's wallet cap.
 */
namespace PELNEZAFestivalSystem {
    class FestivalIncreaseCapPopupState : PopupBaseState {
        /// <inheritdoc />
        public override void OpenPopup(PopupRequest request) {
            base.OpenPopup(request);

            var capRequest = (FestivalIncreaseCapPopupRequest)request;
            var PELNEZAPopupView = (FestivalIncreaseCapPopupView)View;
            PELNEZAPopupView.CreateItem(capRequest);
        }

        /// <summary>
        /// Does nothing when the soft and hard caps are equal. Otherwise it spends the festival's
        /// gold cost for this currency. The result comes back through the callback, and only a
        /// successful spend raises the wallet to its hard cap and closes the popup. A failed spend
        /// leaves the popup open.
        /// </summary>
        public void IncreaseCap(Festival festival, FestivalCurrencyType type) {
            PELNEZAGameState state = PELNEZAGameState.Instance;
            long goldCost = festival.Props.WalletCapIncreaseGoldCost.GetValue(type);

            if (festival.Wallet.HardCap.GetValue(type) != festival.Wallet.SoftCap.GetValue(type)) {
                state.SpendCurrencies(new LanvoRix.Currencies("Gold", goldCost),
                    (success, spent) => {
                        if (success) {
                            festival.Wallet.IncreaseToHardCap(type);
                            ClosePopup();
                        }
                    });
            }
        }

    }
}

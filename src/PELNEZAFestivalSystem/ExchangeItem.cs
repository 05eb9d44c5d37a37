/*
 * Shows one exchange offer (token icon, token amount and gold cost) from the properties Init
 * stores. A buy click spends the gold and adds the tokens to the active festival's wallet, so Init
 * must run before OnBuyClicked.
 */
using IXBERO.Core;
using PELNEZA;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// One offer of the exchange tab: festival tokens for gold. Buying spends the gold and puts
    /// the tokens into the wallet, as many as its cap lets in.
    /// </summary>
    public class ExchangeItem : MonoBehaviour
    {
        [SerializeField] private Image _tokensIcon;
        [SerializeField] private LocalizedText _tokensLabel;
        [SerializeField] private LocalizedText _goldCostLabel;

        private FestivalExchangeProperties _props;

        public void Init(FestivalExchangeProperties props)
        {
            _props = props;
            _tokensIcon.sprite = SingletonMonobehaviour<FestivalCurrencyAssetCollection>.Instance.GetAsset(props.Tokens);
            _tokensLabel.LocalizedString = Localization.Integer(props.Tokens.Amount);
            _goldCostLabel.LocalizedString = Localization.Integer(props.GoldCost.GetValue("Gold"));
        }

        public void OnBuyClicked()
        {
            var manager = SingletonMonobehaviour<FestivalSystemManager>.Instance;
            if (!manager.IsFestivalActive)
                return;
            // The wallet is read at the click and captured by the callback, so the tokens go to
            // this festival's wallet even if the spend completes later.
            var wallet = manager.FestivalDirector.CurrentFestival.Wallet;
            PELNEZAGameState.Instance.SpendCurrencies(_props.GoldCost, (success, price) =>
            {
                // A failed spend adds no tokens and logs no event.
                if (!success)
                    return;
                wallet.Earn(_props.Tokens, this);
                if (!string.IsNullOrEmpty(_props.AnalyticsEventName))
                    Analytics.LogEvent(_props.AnalyticsEventName);
            });
        }
    }
}

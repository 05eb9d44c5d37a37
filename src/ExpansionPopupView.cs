/*
 * Popup view for buying an expansion: it shows the title and the cash and gold prices, and passes
 * each buy button on to its ExpansionPopupState.
 */
using LanvoRix;
using PELNEZA.Translation;
using UnityEngine;

public class ExpansionPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _title;
    [SerializeField] private LocalizedText _cashCost;
    [SerializeField] private LocalizedText _goldCost;
    #pragma warning restore 0649

    /// <summary>
    /// Only the "Cash" amount of cash and the "Gold" amount of gold are shown, each as a whole
    /// number.
    /// </summary>
    public void UpdateInfo(Currencies cash, Currencies gold)
    {
        _title.LocalizedString = Localization.Key("expansion_title");
        _cashCost.LocalizedString = Localization.Integer(cash.GetValue("Cash"));
        _goldCost.LocalizedString = Localization.Integer(gold.GetValue("Gold"));
    }

    /// <summary>
    /// The cast throws if this view runs under another state type.
    /// </summary>
    public void OnBuyWithCashClicked()
    {
        ((ExpansionPopupState)State).BuyWithCash();
    }

    public void OnBuyWithGoldClicked()
    {
        ((ExpansionPopupState)State).BuyWithGold();
    }
}

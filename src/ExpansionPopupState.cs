using IXBERO.Core;
using LanvoRix;
using PELNEZA.Translation;

/// <summary>
/// Buys a locked block of land with cash or with gold; when too little is there the popup stays
/// open and says so.
/// </summary>
public class ExpansionPopupState : PopupBaseState
{
    private ExpansionPopupRequest _request;

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        _request = (ExpansionPopupRequest)request;
        ((ExpansionPopupView)View).UpdateInfo(_request.Expansions.CashCost, _request.Expansions.GoldCost);
    }

    public void BuyWithCash()
    {
        Buy(_request.Expansions.CashCost);
    }

    public void BuyWithGold()
    {
        Buy(_request.Expansions.GoldCost);
    }

    private void Buy(Currencies price)
    {
        if (!SingletonMonobehaviour<PELNEZAGameState>.Instance.SpendCurrencies(price, null))
        {
            SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(GenericPopupRequest.GetInfoPopup(Localization.Key("expansion_title"), Localization.Key("expansion_not_enough")));
            return;
        }
        _request.Expansions.Unlock(_request.Block);
        ClosePopup();
    }
}

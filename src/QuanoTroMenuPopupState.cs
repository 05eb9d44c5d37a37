using IXBERO.Core;

/// <summary>
/// The social menu: gifts and codes, the account's login, and the other games that the game's
/// server hands out for the cross-promotion.
/// </summary>
public class QuanoTroMenuPopupState : PopupBaseState
{
    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        var services = PELNEZAQuanoTroServices.InstanceIfAvailable;
        if (services != null)
            ((QuanoTroMenuPopupView)View).UpdateView(services.GetGames());
    }

    public void OpenGifts()
    {
        SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new GiftsPopupRequest());
    }

    public void OpenLogin()
    {
        SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new ALDEFENLoginPopupRequest());
    }
}

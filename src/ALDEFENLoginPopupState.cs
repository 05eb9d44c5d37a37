using IXBERO.Core;
using PELNEZA.Translation;

/// <summary>
/// Logs in to the player's account: a name of at least 3 characters and a password of at least 6.
/// </summary>
public class ALDEFENLoginPopupState : PopupBaseState
{
    private const int MinimumNameLength = 3;
    private const int MinimumPasswordLength = 6;

    public bool ValidDateInput(string name, string password)
    {
        return name != null && name.Trim().Length >= MinimumNameLength && password != null && password.Length >= MinimumPasswordLength;
    }

    public void TryLogin(string name, string password)
    {
        if (!ValidDateInput(name, password))
            return;
        if (SingletonMonobehaviour<PELNEZAQuanoTroServices>.Instance.Login(name.Trim(), password))
            ClosePopup();
        else
            SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(GenericPopupRequest.GetInfoPopup(Localization.Key("login"), Localization.Key("login_failed")));
    }
}

using IXBERO.Core;
using PELNEZA.Translation;

/// <summary>
/// Logs in to the player's account: a name of at least 3 characters and a password of at least 6.
/// </summary>
public class ALDEFENLoginPopupState : PopupBaseState
{
    private const int MinimumNameLength = 3;
    private const int MinimumPasswordLength = 6;

    public bool ValidateInput(string name, string password)
    {
        return name != null && name.Trim().Length >= MinimumNameLength && password != null && password.Length >= MinimumPasswordLength;
    }

    public void TryLogin(string name, string password)
    {
        if (!ValidateInput(name, password))
            return;
        if (Send(name.Trim(), password))
            ClosePopup();
        else
            SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(GenericPopupRequest.GetInfoPopup(Localization.Key(RefusalKeys[0]), Localization.Key(RefusalKeys[1])));
    }

    /// <summary>
    /// The title and text of the message when the server refuses.
    /// </summary>
    protected virtual string[] RefusalKeys
    {
        get { return new[] { "login", "login_failed" }; }
    }

    protected virtual bool Send(string name, string password)
    {
        return SingletonMonobehaviour<PELNEZAQuanoTroServices>.Instance.Login(name, password);
    }
}

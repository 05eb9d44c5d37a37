using IXBERO.Core;

/// <summary>
/// Makes a new account on the game's server, with a name and a password checked as the login's,
/// and logs in to it; a name already taken is refused.
/// </summary>
public class ALDEFENCreatePopupState : ALDEFENLoginPopupState
{
    protected override string[] RefusalKeys
    {
        get { return new[] { "create_account", "create_account_name_taken" }; }
    }

    protected override bool Send(string name, string password)
    {
        return SingletonMonobehaviour<PELNEZAQuanoTroServices>.Instance.CreateAccount(name, password);
    }
}

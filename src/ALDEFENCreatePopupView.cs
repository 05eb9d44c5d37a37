/// <summary>
/// The login's form: its button makes the account (ALDEFENCreatePopupState.TryLogin).
/// </summary>
public class ALDEFENCreatePopupView : ALDEFENLoginPopupView
{
}

/// <summary>
/// Requests the language popup with enqueue set to false and no data of its own.
/// </summary>
public class LanguagePopupRequest : PopupRequest
{
    public LanguagePopupRequest()
        : base(typeof(LanguagePopupState), enqueue: false)
    {
    }
}

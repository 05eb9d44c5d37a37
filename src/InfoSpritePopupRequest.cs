/// <summary>
/// Opens the info popup; its texts come with InfoSpritePopupState.UpdateInfo.
/// </summary>
public class InfoSpritePopupRequest : PopupRequest
{
    public InfoSpritePopupRequest()
        : base(typeof(InfoSpritePopupState), enqueue: true)
    {
    }
}

/// <summary>
/// Requests the gifts popup with enqueue set to false and no data of its own.
/// </summary>
public class GiftsPopupRequest : PopupRequest
{
    public GiftsPopupRequest()
        : base(typeof(GiftsPopupState), enqueue: false)
    {
    }
}

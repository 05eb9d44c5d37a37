/// <summary>
/// Opens the starter deals at once.
/// </summary>
public class StarterDealsPopupRequest : PopupRequest
{
    public StarterDealsPopupRequest()
        : base(typeof(StarterDealsPopupState), enqueue: false)
    {
    }
}

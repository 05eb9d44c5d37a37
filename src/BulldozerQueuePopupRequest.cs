/*
 * Requests the bulldozer queue popup, valid only while the current island's destroyer reports it
 * is destroying.
 */
using LanvoRix;

public class BulldozerQueuePopupRequest : PopupRequest
{
    public BulldozerQueuePopupRequest() : base(typeof(BulldozerQueuePopupState), true) { }

    public override bool IsValid
    {
        get
        {
            return CityIsland.Current.isometricIsland.destroyer.IsDestroying;
        }
    }
}

/// <summary>
/// Popup request that opens UnlockBuildingPopupState for a given building and carries that
/// building; it passes enqueue: false to the base request.
/// </summary>
public class UnlockBuildingPopupRequest : PopupRequest
{
    public UnlockBuildingPopupRequest(PELNEZAUnlockBuilding building)
        : base(typeof(UnlockBuildingPopupState), enqueue: false)
    {
        Building = building;
    }

    public PELNEZAUnlockBuilding Building { get; private set; }
}

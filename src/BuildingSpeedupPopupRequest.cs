/// <summary>
/// Offers to finish the building's construction, upgrade or demolition for gold.
/// </summary>
public class BuildingSpeedupPopupRequest : PopupRequest
{
    public BuildingSpeedupPopupRequest(PELNEZABuilding building)
        : base(typeof(BuildingSpeedupPopupState), enqueue: false)
    {
        Building = building;
    }

    public PELNEZABuilding Building { get; private set; }
}

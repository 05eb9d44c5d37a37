/*
 * Keeps the number of civilian cars matched to the amount of road. Start registers the civilian
 * prefabs on the plain road type, and after roads are built or are about to be removed, the
 * preferred car count is worked out again from that road type's area.
 */
using LanvoRix;
using PELNEZAEnums;
using UnityEngine;

/// <summary>
/// The island's traffic: civilian cars on the roads, one for every few road tiles.
/// </summary>
public class PELNEZAVehicleManager : VehicleManager
{
    public GameObject[] civilianPrefabs = new GameObject[0];
    public int roadTilesPerVehicle = 4;

    private VehicleRegistration _civilians;

    protected override void Start()
    {
        base.Start();
        _civilians = GetStatsForRoadType((int)RoadType.Road).RegisterVehicle(Vehicle.VehicleType.Civilian, civilianPrefabs);
        UpdateCount();
    }

    public override void DidFinishBuildingRoads()
    {
        base.DidFinishBuildingRoads();
        UpdateCount();
    }

    public override void WillDestroyRoadAt(GridIndex index, Road road)
    {
        base.WillDestroyRoadAt(index, road);
        UpdateCount();
    }

    private void UpdateCount()
    {
        // The division is on integers and rounds down, so an area of 10 with 4 tiles per vehicle
        // asks for 2 cars. The null check skips calls that come before Start has registered the
        // cars.
        if (_civilians != null)
            _civilians.PreferredCount = _civilians.Stats.Area / roadTilesPerVehicle;
    }
}

/*
 * Checks the road mode opened from the HUD: taps lay roads and a tap on a road removes it, while
 * after closing, back in island mode, taps build nothing. Cars spawn on the laid roads.
 */
using System.Linq;
using LanvoRix;
using UnityEngine;
using Xunit;

public class RoadTests : GameSceneTest
{
    [Fact]
    public void InTheRoadModeTapsLayAndRemoveRoadsAndCarsDriveOnThem()
    {
        Hud.OpenRoadSelectionPopup();
        Assert.Equal(HUDViewState.RoadSelection, ((HUDView)Hud.View).ViewState);
        for (int u = 0; u < 8; u++)
            Tap(u, 0);
        Assert.All(Enumerable.Range(0, 8), u => Assert.Equal("Road", Island.grid[u, 0].Tile.name));
        PlayerLoop.Step(0.1f);
        // Eight road tiles bring two cars after one frame.
        Assert.Equal(2, Island.grid.GetComponentsInChildren<Vehicle>().Length);

        Tap(3, 0);
        Assert.Null(Island.grid[3, 0].Tile);
        Popups.CurrentPopup.View.GetComponent<RoadSelectionPopupView>().OnCloseClicked();
        Assert.Equal(HUDViewState.Island, ((HUDView)Hud.View).ViewState);
        // Outside road mode the tap leaves the cell empty.
        Tap(3, 0);
        Assert.Null(Island.grid[3, 0].Tile);
    }

    [Fact]
    public void PrefabsWithoutAVehicleSpawnNoCarAndTheGameGoesOn()
    {
        // Registers a prefab without a Vehicle component, wanted once; spawning it must not stop
        // the game, and only one real car appears on the four roads.
        Object.FindObjectOfType<PELNEZAVehicleManager>().GetStatsForRoadType((int)PELNEZAEnums.RoadType.Road)
            .RegisterVehicle(Vehicle.VehicleType.Civilian, new GameObject("NoCar")).PreferredCount = 1;
        Hud.OpenRoadSelectionPopup();
        for (int u = 0; u < 4; u++)
            Tap(u, 0);
        PlayerLoop.Step(0.1f);
        Assert.Single(Island.grid.GetComponentsInChildren<Vehicle>());
    }
}

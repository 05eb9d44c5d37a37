/*
 * Checks the work queues reached from the HUD. The crane queue holds houses under construction and
 * the bulldozer queue holds pending demolitions, and both can be finished early with a gold
 * speedup. It also checks which tab the build and demolish menu opens on while work is running.
 * The GameSceneTest base provides Hud, Popups, Island and GameState.
 */
using System.Linq;
using LanvoRix;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class WorkQueueTests : GameSceneTest
{
    /// <summary>
    /// Grants enough cash and gold for a house and its speedup, then places it at (3,3); passing
    /// instant as true skips construction.
    /// </summary>
    private PELNEZABuilding BuildHouse(bool instant)
    {
        GameState.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 100), null);
        return Island.Builder.Build(Island.Builder.GetPrefab("House"), new GridIndex(3, 3), false, instant).GetComponent<PELNEZABuilding>();
    }

    [Fact]
    public void TheCraneCountOpensTheCraneQueueWhoseSpeedupFinishesTheBuilding()
    {
        var house = BuildHouse(false);
        // After a frame the crane queue button is visible and counts one building in progress.
        PlayerLoop.Step(0.1f);
        var button = Hud.transform.Find("CraneQueueButton");
        Assert.True(button.gameObject.activeSelf);
        Assert.Equal("1", button.GetComponentInChildren<LocalizedText>(true).LocalizedString.Translate());

        button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // Index 0 picks the first queued building, and paying in gold finishes it at once.
        Popups.CurrentPopup.GetComponent<CraneQueuePopupView>().OnSpeedupClicked(0);
        Popups.CurrentPopup.GetComponent<BuildingSpeedupPopupView>().OnSpeedupGoldClicked();
        Assert.True(house.IsConstructed);
        // Once the queue is empty, the next frame hides the button again.
        PlayerLoop.Step(0.1f);
        Assert.False(button.gameObject.activeSelf);
    }

    [Fact]
    public void TheDemolishTabOpensTheBulldozerQueueWhoseSpeedupRemovesTheBuilding()
    {
        var house = BuildHouse(true);
        PlayerLoop.Step(0.1f);
        EventSystem.Click(house.gameObject);
        // Demolishing from the overlay queues the house for the bulldozer; the tile is only
        // cleared after the gold speedup below.
        house.GetComponentInChildren<OverlayButtons>().DemolishButton.onClick.Invoke();

        Hud.OpenBuildDemolishPopup();
        Popups.CurrentPopup.GetComponent<BuildDemolishPopupView>().OnBulldozerQueueClicked();
        Popups.CurrentPopup.GetComponent<BulldozerQueuePopupView>().OnSpeedupClicked(0);
        Popups.CurrentPopup.GetComponent<BuildingSpeedupPopupView>().OnSpeedupGoldClicked();
        Assert.Null(Island.grid[3, 3].Tile);
    }

    [Fact]
    public void WhileABuildingIsBuiltTheBuildMenuOpensOnBuildAndATabTapShowsTheDemolitions()
    {
        var house = BuildHouse(true);
        PlayerLoop.Step(0.1f);
        EventSystem.Click(house.gameObject);
        house.GetComponentInChildren<OverlayButtons>().DemolishButton.onClick.Invoke();
        // A second house at (3,6) without instant build, so a construction and a demolition are
        // pending at the same time.
        Island.Builder.Build(Island.Builder.GetPrefab("House"), new GridIndex(3, 6), false, false);

        Hud.OpenBuildDemolishPopup();
        var menu = (BuildDemolishPopupState)Popups.CurrentPopup;
        // The menu opens on the Build tab even though a demolition is pending.
        Assert.Equal(PELNEZAEnums.BuildDemolishTabs.Build, menu.Tab);
        // Tabs are chosen by the int value of the enum.
        menu.GetComponent<BuildDemolishPopupView>().OnTabClicked((int)PELNEZAEnums.BuildDemolishTabs.Demolish);
        Assert.Equal(PELNEZAEnums.BuildDemolishTabs.Demolish, menu.Tab);
    }
}

/*
 * Places a building the way a player does: the build popup selects a house, a tap picks its grid
 * cell and the confirm popup places it. Once the house is built, clicking it and its move button
 * runs the same tap-and-confirm path to move it.
 */
using IXBERO.Core;
using LanvoRix;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Where the player puts a building: a tap on the island while placing or moving it.
/// </summary>
public class PlacementTests : GameSceneTest
{
    [Fact]
    public void ATapOnTheIslandPlacesTheNewBuildingThereAndMovesAPlacedOne()
    {
        // 1000 cash pays for the house.
        GameState.EarnCurrencies(new Currencies("Cash", 1000), null);
        Hud.OpenBuildDemolishPopup();
        ((BuildDemolishPopupState)Popups.CurrentPopup).SelectBuilding(Island.Builder.GetPrefab("House"), false);
        Tap(6, 7);
        ((BuildConfirmPopupState)Popups.CurrentPopup).Confirm();
        var house = Island.grid[6, 7].Tile;
        Assert.NotNull(house);
        Pass(house.GetComponent<Building>().constructionTime);

        EventSystem.Click(house.gameObject);
        house.GetComponentInChildren<OverlayButtons>().MoveButton.onClick.Invoke();
        Tap(3, 8);
        ((BuildConfirmPopupState)Popups.CurrentPopup).Confirm();

        // Moving updates the building's index and frees its old cell.
        Assert.Equal(new GridIndex(3, 8), house.index);
        Assert.Null(Island.grid[6, 7].Tile);
    }
}

/*
 * Checks that a shop's conversion offer comes back when the player leaves the island for another
 * one and returns. The shop is built next to the park, BountyBreeze is unlocked through its
 * game-state key, and the world map is then used to travel there and back.
 */
using System.Linq;
using LanvoRix;
using PELNEZAFestivalSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class FestivalIslandChangeTests : FestivalTest
{
    /// <summary>
    /// Opens the world map from the HUD and clicks the map child named after the island. Two frames
    /// then let the switch take effect.
    /// </summary>
    private static void GoTo(Island island)
    {
        Object.FindObjectOfType<HUDState>().OpenWorldMap();
        EventSystem.Click(WorldMapController.Instance.transform.Find(island.ToString()).gameObject);
        Frames(2);
    }

    [Fact]
    public void AShopGoneWithItsIslandGivesTheConversionOfferBack()
    {
        BuildPark();
        var shop = Build<CommercialFestivalBuilding>("Shop", 6, 6);
        Pass(shop.constructionTime);
        Frames(2);
        // Unlocks BountyBreeze through its game-state key, so the map allows the trip.
        GameState.SetValue(PELNEZAIslandsManager.UnlockedKey(global::Island.BountyBreeze), true);
        GoTo(global::Island.BountyBreeze);
        GoTo(global::Island.GoneGreenlands);

        Assert.Contains(City.isometricIsland.grid[6, 6].Tile.GetComponentsInChildren<GridTileIcon>(true), i => i.name.StartsWith("FestivalCommercialConversion"));
    }
}

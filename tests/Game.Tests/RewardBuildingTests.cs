/*
 * Checks a reward building held in the inventory: the build menu lists it with its stock, placing
 * it costs nothing, and once placed it is gone from the menu.
 */
using System.Linq;
using IXBERO.Core;
using LanvoRix;
using UnityEngine;
using Xunit;

public class RewardBuildingTests : GameSceneTest
{
    [Fact]
    public void TheBuildMenuOffersARewardBuildingInStockWhichIsPlacedForNothing()
    {
        SingletonMonobehaviour<PELNEZARewardBuildingInventory>.Instance.AddBuilding("funFairFestival1_reward");
        Hud.OpenBuildDemolishPopup();
        var menu = (BuildDemolishPopupState)Popups.CurrentPopup;
        // The _list text shows each building's name together with its stock count.
        Assert.Contains("Golden Carousel (1 in stock)", menu.GetComponentsInChildren<LocalizedText>(true).Single(t => t.name == "_list").LocalizedString.Translate());

        menu.SelectBuilding(menu.BuildableBuildings.Single(p => p.name == "funFairFestival1_reward"), false);
        var placing = (BuildConfirmPopupState)Popups.CurrentPopup;
        placing.MoveTo(new GridIndex(5, 5));
        placing.Confirm();
        Assert.Equal("funFairFestival1_reward", Island.grid[5, 5].Tile.name);
        // The balance stays empty, so nothing was charged for the placement.
        Assert.True(GameState.Balance.IsEmpty());

        Hud.OpenBuildDemolishPopup();
        Assert.DoesNotContain(((BuildDemolishPopupState)Popups.CurrentPopup).BuildableBuildings, p => p.name == "funFairFestival1_reward");
    }
}

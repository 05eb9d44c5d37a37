/*
 * Play tests of building and demolition on the island of the game scene. Buildings are placed with
 * Build, selected with EventSystem.Click, and acted on through the demolish button of their
 * OverlayButtons and through popups. The tests cover a demolition in progress, which hides the
 * demolish button; a demolition called off after a reload, which lets construction go on with the
 * time it had left; the bulldozer queue, which keeps each building once; and the build refusals,
 * which come in the order place, cranes, money. Time moves with Pass and PlayerLoop.Step.
 */
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Placing and demolishing buildings on the island of the game scene, as the player does it.
/// </summary>
public class BuildAndDemolishTests : GameSceneTest
{
    [Fact]
    public void ABuildingBeingDemolishedOffersNoSecondDemolition()
    {
        // The last argument true places a finished building and false one under construction, as
        // the State checks in these tests show.
        var house = Build<PELNEZABuilding>("House", 3, 3, true);
        PlayerLoop.Step(0.1f);
        EventSystem.Click(house.gameObject);
        Assert.True(house.GetComponentInChildren<OverlayButtons>().DemolishButton.gameObject.activeSelf);
        house.GetComponentInChildren<OverlayButtons>().DemolishButton.onClick.Invoke();
        PlayerLoop.Step(1f);

        EventSystem.Click(house.gameObject);

        Assert.False(house.GetComponentInChildren<OverlayButtons>().DemolishButton.gameObject.activeSelf);
    }

    [Fact]
    public void AHouseKeptFromDemolitionDuringItsConstructionGoesOnWithTheTimeItHadLeft()
    {
        var house = Build<PELNEZAResidentialBuilding>("House", 3, 3, false);
        Pass(20);
        PlayerLoop.Step(0.1f);
        EventSystem.Click(house.gameObject);
        house.GetComponentInChildren<OverlayButtons>().DemolishButton.onClick.Invoke();
        // A house still under construction has no people.
        Assert.Equal(0, house.People);

        // After the reload the old reference points to discarded objects, so the house is fetched
        // again from the grid.
        Reload();
        house = Island.grid[3, 3].Tile.GetComponent<PELNEZAResidentialBuilding>();
        Pass(10);
        Popups.RequestPopup(new BulldozerQueuePopupRequest());
        ((BulldozerQueuePopupState)Popups.CurrentPopup).CancelDemolish(house);

        Assert.Equal(BuildingState.Constructing, house.State);
        // The 10 s spent in the demolition queue do not count: with a constructionTime of 60 the
        // time left is 40, just as it was when demolition was asked for.
        Assert.Equal(house.constructionTime - 20, house.ConstructionTimeLeft, 0);
        Assert.Equal(0, house.People);
        // This is the time left plus one second (constructionTime - 20 + 1), enough to finish.
        Pass(house.constructionTime - 19);
        Assert.Equal(BuildingState.Normal, house.State);
        Assert.Equal(10m, GameState.Balance.GetValue("XP"));
        Assert.Equal(10, house.People);
    }

    [Fact]
    public void TheBulldozerQueueKeepsEachBuildingOnceAndAKeptConstructionGoesOn()
    {
        var house = Build<PELNEZABuilding>("House", 3, 3, false);
        var other = Build<PELNEZABuilding>("House", 3, 6, true);
        Pass(20);
        foreach (var building in new[] { house, other })
        {
            EventSystem.Click(building.gameObject);
            building.GetComponentInChildren<OverlayButtons>().DemolishButton.onClick.Invoke();
        }
        Object.FindObjectOfType<HUDState>().OpenBuildDemolishPopup();
        Popups.CurrentPopup.GetComponent<BuildDemolishPopupView>().OnBulldozerQueueClicked();
        var queue = Popups.CurrentPopup.GetComponent<BulldozerQueuePopupView>();

        // The first call keeps the house at index 0 and the other building moves up to index 0, so
        // the second call keeps it; if the house were queued twice, the second call would hit the
        // house again and leave the other building queued.
        queue.OnKeepClicked(0);
        queue.OnKeepClicked(0);

        Assert.Equal(BuildingState.Constructing, house.State);
        Assert.Equal(BuildingState.Normal, other.State);
        Assert.Null(Popups.CurrentPopup);
    }

    /// <summary>
    /// Confirms the placement where it is and reads the refusal, which it then closes.
    /// </summary>
    private static string Refusal(BuildConfirmPopupState placing)
    {
        placing.Confirm();
        var refusal = (GenericPopupState)Popups.CurrentPopup;
        // Inactive children are searched too, and the text is picked by the object name _bodytext.
        var text = refusal.View.GetComponentsInChildren<LocalizedText>(true).Single(t => t.name == "_bodytext").LocalizedString.Translate();
        refusal.CloseButton();
        return text;
    }

    [Fact]
    public void TheBuildRefusalSaysWhetherThePlaceTheCranesOrTheMoneyStandInTheWay()
    {
        // Two houses under construction occupy the cranes, and spending the whole balance leaves
        // no money.
        Build<GridTile>("House", 2, 2, false);
        Build<GridTile>("House", 2, 5, false);
        GameState.SpendCurrencies(GameState.Balance, null);
        Popups.RequestPopup(new BuildDemolishPopupRequest(PELNEZAEnums.BuildDemolishTabs.Build));
        var menu = (BuildDemolishPopupState)Popups.CurrentPopup;
        menu.SelectBuilding(menu.BuildableBuildings[0], false);
        var placing = (BuildConfirmPopupState)Popups.CurrentPopup;

        // The spot is checked first, so even with cranes and money lacking, a bad spot gives only
        // the place message.
        placing.MoveTo(new GridIndex(15, 15));
        Assert.Equal("The building doesn't fit here. Pick a free spot of the right ground on land you own.", Refusal(placing));
        placing.MoveTo(new GridIndex(6, 6));
        Assert.Equal("All your cranes are busy. Wait for one to finish or get another crane.", Refusal(placing));
        // Finishing the first house frees a crane, so only money is left in the way.
        Pass(Island.grid[2, 2].Tile.GetComponent<Building>().constructionTime);
        Assert.Equal("You don't have enough money.", Refusal(placing));
    }
}

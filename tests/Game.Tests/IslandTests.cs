/*
 * Exercises building on the game scene's island: placement and its refusals, construction and
 * upgrades on the game clock, the building, speedup and queue popups, the demolition queue and
 * what survives a reload, roads with cars, tap overlays, shop profit, ambient objects, reward
 * stock and happiness. Build, Pass, Reload, Island, GameState and Popups come from the
 * GameSceneTest base. Pass moves time forward by the given seconds, and after Reload the tests
 * look objects up again from the grid or the singletons, so what they find came back from the
 * save.
 */
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using PELNEZAEnums;
using PELNEZAFestivalSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The island of the game scene, built as the host builds it.
/// </summary>
public class IslandTests : GameSceneTest
{
    [Fact]
    public void BuildingIsBuiltOnTheGameClockUpgradedAndComesBackAfterARestart()
    {
        var house = Build<PELNEZAResidentialBuilding>("House", 3, 3);
        // The build starts in the Constructing state, and the cash balance then reads 900.
        Assert.Equal(BuildingState.Constructing, house.State);
        Assert.Equal(900m, GameState.Balance.GetValue("Cash"));

        // Five seconds before constructionTime the house is still being built; ten more seconds,
        // five past the end, finish it and grant 10 XP.
        Pass(house.constructionTime - 5);
        Assert.Equal(BuildingState.Constructing, house.State);
        Pass(10);
        Assert.Equal(BuildingState.Normal, house.State);
        Assert.Equal(10m, GameState.Balance.GetValue("XP"));
        Assert.Equal(10, house.MaxPeople);

        // StartUpgrade returns true when the upgrade begins; one second after upgradeTime the
        // house is at level 2 with 15 people, up from a MaxPeople of 10.
        Assert.True(house.StartUpgrade());
        Pass(house.upgradeTime + 1);
        Assert.Equal(2, house.CurrentLevel);
        Assert.Equal(15, house.People);

        Reload();
        // After the reload the house is found at index 3,3, and cell 2,2 holds the same tile, so
        // one building covers several cells.
        var loaded = Island.grid[3, 3].Tile.GetComponent<PELNEZAResidentialBuilding>();
        Assert.Equal(new GridIndex(3, 3), loaded.tile.index);
        Assert.Same(loaded.tile, Island.grid[2, 2].Tile);
        Assert.Equal(2, loaded.CurrentLevel);
        // Only one house is counted after the reload, so loading it does not add a second count.
        Assert.Equal(1, SingletonMonobehaviour<PELNEZAGameStats>.Instance.NumberOf("House"));
    }

    [Fact]
    public void PlacingIsRefusedOnLockedTakenOrWrongLandAndWithoutMoney()
    {
        Assert.NotNull(Build<GridTile>("House", 1, 1));
        // The house at 2,2 would reach into cells the first house already covers; 12,12 and the
        // road at the grid's edge are refused as well.
        Assert.Null(Build<GridTile>("House", 2, 2));
        Assert.Null(Build<GridTile>("House", 12, 12));
        Assert.Null(Build<GridTile>("Road", 0, GameScene.GridSize - 1));

        // With the whole balance spent, the shop build returns null and cell 5,5 stays empty.
        GameState.SpendCurrencies(GameState.Balance, null);
        Assert.Null(Island.Builder.Build(Island.Builder.GetPrefab("Shop"), new GridIndex(5, 5), false, false));
        Assert.Null(Island.grid[5, 5].Tile);
    }

    [Fact]
    public void BuildingPopupUpgradesTheBuildingOrOpensThePlacementOfAPreview()
    {
        var shop = Build<CommercialFestivalBuilding>("Shop", 3, 3, instant: true);
        Popups.RequestPopup(new BuildingPopupRequest(shop, BuildingPopupContent.Upgrade));
        var popup = Assert.IsType<BuildingPopupState>(Popups.CurrentPopup);
        var cash = GameState.Balance.GetValue("Cash");

        // With the upgrade content, BuyOrUpgrade(false) starts the upgrade, takes exactly
        // UpgradeCost in cash and closes the popup.
        popup.BuyOrUpgrade(false);

        Assert.True(shop.IsUpgrading);
        Assert.Equal(cash - shop.UpgradeCost.GetValue("Cash"), GameState.Balance.GetValue("Cash"));
        Assert.Null(Popups.CurrentPopup);

        // The preview is of a prefab that has not been placed; BuyOrUpgrade(true) hands over to
        // placement, and the confirmed park is already Normal, whereas the build menu path below
        // leaves its building Constructing.
        Popups.RequestPopup(new BuildingPopupRequest(Island.Builder.GetPrefab("Park").GetComponent<PELNEZABuilding>(), BuildingPopupContent.Preview));
        ((BuildingPopupState)Popups.CurrentPopup).BuyOrUpgrade(true);
        var placing = Assert.IsType<BuildConfirmPopupState>(Popups.CurrentPopup);
        placing.Confirm();
        Assert.Equal(BuildingState.Normal, Island.grid[placing.Index].Tile.GetComponent<PELNEZABuilding>().State);
    }

    [Fact]
    public void TheInfoPopupOfAPlainBuildingShowsItsSize()
    {
        var plain = new GameObject("Plain");
        // The object stays inactive while its components are set up, so Unity delays their Awake
        // until the size and string reference are set; the info popup is then expected to show the
        // size as 2x1.
        plain.SetActive(false);
        plain.AddComponent<GridTile>().gridSizeU = 2;
        plain.GetComponent<GridTile>().gridSizeV = 1;
        plain.AddComponent<Building>().stringReference = "house";
        plain.SetActive(true);
        Popups.RequestPopup(new BuildingPopupRequest(plain.GetComponent<Building>(), BuildingPopupContent.Info));
        Assert.Contains("2x1", Popups.CurrentPopup.GetComponentsInChildren<LocalizedText>().Select(t => t.LocalizedString.Translate()));
    }

    [Fact]
    public void TheBuildMenuPlacesAnUnlockedBuildingWhereThePlayerMovesIt()
    {
        GameState.EarnCurrencies(new Currencies("Cash", 1000), null);
        Popups.RequestPopup(new BuildDemolishPopupRequest(BuildDemolishTabs.Build));
        var menu = (BuildDemolishPopupState)Popups.CurrentPopup;
        // Only House and Park are offered, in that order.
        Assert.Equal(new[] { "House", "Park" }, menu.BuildableBuildings.Select(p => p.name));

        menu.SelectBuilding(menu.BuildableBuildings[0], false);
        var placing = Assert.IsType<BuildConfirmPopupState>(Popups.CurrentPopup);
        // At 15,15 the overlay marks the footprint red; after moving to 5,6, cell 4,5 is green and
        // the old red cell is cleared.
        placing.MoveTo(new GridIndex(15, 15));
        Assert.Equal(Color.red, Island.grid.Overlay.GetColor(new GridIndex(15, 15)));
        placing.MoveTo(new GridIndex(5, 6));
        Assert.Equal(Color.green, Island.grid.Overlay.GetColor(new GridIndex(4, 5)));
        Assert.Equal(GridOverlay.TransparentColor, Island.grid.Overlay.GetColor(new GridIndex(15, 15)));
        placing.Confirm();

        Assert.Null(Popups.CurrentPopup);
        // Confirming closes the popup, leaves the building under construction on cell 4,5 and
        // clears the overlay there.
        Assert.Equal(BuildingState.Constructing, Island.grid[4, 5].Tile.GetComponent<PELNEZABuilding>().State);
        Assert.Equal(GridOverlay.TransparentColor, Island.grid.Overlay.GetColor(new GridIndex(4, 5)));
    }

    [Fact]
    public void SpeedupPaysGoldToFinishTheWorkAndIsRefusedWithoutEnoughGold()
    {
        var house = Build<PELNEZABuilding>("House", 3, 3);
        // All gold is spent so that the first speedup has to fail.
        GameState.SpendCurrencies(new Currencies("Gold", GameState.Balance.GetValue("Gold")), null);
        Popups.RequestPopup(new BuildingSpeedupPopupRequest(house));
        var popup = (BuildingSpeedupPopupState)Popups.CurrentPopup;

        popup.SpeedupGold();
        Assert.Equal(BuildingState.Constructing, house.State);
        // The second LocalizedText of the error popup carries the message; closing the error shows
        // the speedup popup again, which shows the error was stacked on top of it.
        Assert.Equal("You don't have enough gold for that.", Popups.CurrentPopup.GetComponentsInChildren<LocalizedText>()[1].LocalizedString.Translate());
        Popups.CurrentPopup.ClosePopup();
        Assert.Same(popup, Popups.CurrentPopup);

        // One gold is exactly enough here: the speedup finishes the house and leaves the gold
        // balance at 0.
        GameState.EarnCurrencies(new Currencies("Gold", 1), null);
        popup.SpeedupGold();
        Assert.Equal(BuildingState.Normal, house.State);
        Assert.Equal(0m, GameState.Balance.GetValue("Gold"));
        Assert.Null(Popups.CurrentPopup);
    }

    [Fact]
    public void DemolitionsRunOneAfterAnotherAndTheBadgeCountsThem()
    {
        var destroyer = Island.destroyer;
        var first = Build<PELNEZABuilding>("House", 1, 1, instant: true);
        var second = Build<PELNEZABuilding>("Park", 4, 4, instant: true);
        var third = Build<PELNEZABuilding>("Park", 6, 6, instant: true);
        destroyer.DestroyBuilding(first);
        destroyer.DestroyBuilding(second);
        destroyer.DestroyBuilding(third);

        // Only the head of the queue is demolished; the others wait in the order they were queued.
        // The third building's remaining time is checked to within 1 second, and the badge counts
        // all 3 queued buildings.
        Assert.Equal(new[] { first, second, third }, destroyer.DemolishList);
        Assert.Equal(BuildingState.Demolishing, first.State);
        Assert.Equal(BuildingState.WaitingForDemolishing, second.State);
        Assert.Equal(first.demolishTime * 2 + second.demolishTime, destroyer.GetTimeTillDestroyed(third), 1);
        Assert.Equal("3", Object.FindObjectOfType<HUDView>().GetComponentsInChildren<LocalizedText>().Single(t => t.name == "_buildDemolishBadgeCount").LocalizedString.Translate());

        // One second after the first demolition time, the house's cell is empty and the second
        // building starts.
        Pass(first.demolishTime + 1);
        Assert.Null(Island.grid[1, 1].Tile);
        Assert.Equal(BuildingState.Demolishing, second.State);

        Popups.RequestPopup(new BulldozerQueuePopupRequest());
        ((BulldozerQueuePopupState)Popups.CurrentPopup).CancelDemolish(second);
        Assert.Equal(BuildingState.Normal, second.State);
        Assert.Equal(BuildingState.Demolishing, third.State);

        Assert.Same(second.tile, Island.grid[4, 4].Tile);

        // After the cancelled park is queued again, FinishAll empties the queue at once, clears
        // both park cells and takes the park count to 0.
        destroyer.DestroyBuilding(second);
        destroyer.FinishAll();
        Assert.False(destroyer.IsDestroying);
        Assert.Empty(destroyer.DemolishList);
        Assert.Null(Island.grid[4, 4].Tile);
        Assert.Null(Island.grid[6, 6].Tile);
        Assert.Equal(0, SingletonMonobehaviour<PELNEZAGameStats>.Instance.NumberOf("Park"));
    }

    [Fact]
    public void ADemolitionThatEndedWhileTheGameWasClosedStartsTheNextOneAtItsEnd()
    {
        var first = Build<PELNEZABuilding>("House", 1, 1, instant: true);
        var second = Build<PELNEZABuilding>("House", 5, 5, instant: true);
        Island.destroyer.DestroyBuilding(first);
        Island.destroyer.DestroyBuilding(second);

        Reload();
        // Passing first.demolishTime + 10 means the first demolition ended 10 s ago, so the second
        // started then and has demolishTime - 10 left, to the nearest second.
        Pass(first.demolishTime + 10);
        PlayerLoop.Step(0.1f);

        Assert.Null(Island.grid[1, 1].Tile);
        var next = Island.grid[5, 5].Tile.GetComponent<PELNEZABuilding>();
        Assert.Equal(BuildingState.Demolishing, next.State);
        Assert.Equal(next.demolishTime - 10, next.DemolishTimeLeft, 0);
    }

    [Fact]
    public void QueuePopupsOpenOnlyWhileCranesOrTheBulldozerWork()
    {
        // The crane button stays hidden while nothing is being built, and both queue popup
        // requests are then ignored.
        var button = new GameObject("CraneButton").AddComponent<CraneQueueButtonHUD>();
        PlayerLoop.Step(0.1f);
        Assert.False(button.gameObject.activeSelf);
        Popups.RequestPopup(new CraneQueuePopupRequest());
        Popups.RequestPopup(new BulldozerQueuePopupRequest());
        Assert.Null(Popups.CurrentPopup);

        // A house under construction shows the button and lets the crane queue popup open.
        Build<PELNEZABuilding>("House", 3, 3);
        PlayerLoop.Step(0.1f);
        Assert.True(button.gameObject.activeSelf);
        Popups.RequestPopup(new CraneQueuePopupRequest());
        Assert.IsType<CraneQueuePopupState>(Popups.CurrentPopup);

        // After 61 s the construction has ended here, and a 1.1 s step closes the popup and hides
        // the button.
        Pass(61);
        PlayerLoop.Step(1.1f);
        Assert.Null(Popups.CurrentPopup);
        Assert.False(button.gameObject.activeSelf);
    }

    [Fact]
    public void CarsDriveOnTheRoadsAndGoWithThem()
    {
        // An eight-cell road along v = 0 brings two cars; after 30 frames of 0.1 s the first car
        // has moved along u.
        for (int u = 0; u < 8; u++)
            Build<GridTile>("Road", u, 0);
        PlayerLoop.Step(0.1f);
        var cars = Island.grid.GetComponentsInChildren<Vehicle>();
        Assert.Equal(2, cars.Length);
        var start = cars[0].CurrentLocation;
        for (int i = 0; i < 30; i++)
            PlayerLoop.Step(0.1f);
        Assert.NotEqual(start.u, cars[0].CurrentLocation.u);

        // Removing every road tile removes all cars within two frames.
        for (int u = 0; u < 8; u++)
            Island.destroyer.DestroyTile(Island.grid[u, 0].Tile);
        PlayerLoop.Step(0.1f);
        PlayerLoop.Step(0.1f);
        Assert.Empty(Island.grid.GetComponentsInChildren<Vehicle>());
    }

    [Fact]
    public void TappingABuildingShowsItsOverlayWhoseButtonsAct()
    {
        var house = Build<PELNEZABuilding>("House", 3, 3, instant: true);
        PlayerLoop.Step(0.1f);
        // A click shows the overlay title and buttons; Info opens the building popup, and one
        // second later the overlay is gone.
        EventSystem.Click(house.gameObject);
        var buttons = house.GetComponentInChildren<OverlayButtons>();
        Assert.NotNull(house.GetComponentInChildren<OverlayTitle>());

        buttons.InfoButton.onClick.Invoke();
        Assert.IsType<BuildingPopupState>(Popups.CurrentPopup);
        PlayerLoop.Step(1f);
        Assert.Null(house.GetComponentInChildren<OverlayButtons>());
        Popups.CloseRecursive();

        EventSystem.Click(house.gameObject);
        // With the queue empty, the overlay's Demolish button starts demolition at once instead of
        // leaving the house waiting.
        house.GetComponentInChildren<OverlayButtons>().DemolishButton.onClick.Invoke();
        Assert.Equal(BuildingState.Demolishing, house.State);
    }

    [Fact]
    public void AShopsProfitShowsItsIconAndATapCollectsIt()
    {
        var shop = Build<CommercialFestivalBuilding>("Shop", 3, 3, instant: true);
        PlayerLoop.Step(0.1f);
        var cash = GameState.Balance.GetValue("Cash");
        // After ProfitTime the profit icon is active; one tap collects 50 cash and removes both
        // the icon and the overlay.
        Pass(shop.ProfitTime);
        var icon = shop.GetComponentInChildren<GridTileIcon>();
        Assert.True(icon.gameObject.activeSelf);

        EventSystem.Click(shop.gameObject);
        PlayerLoop.Step(1f);

        Assert.Equal(cash + 50, GameState.Balance.GetValue("Cash"));
        Assert.Null(shop.GetComponentInChildren<GridTileIcon>());
        Assert.Null(shop.GetComponentInChildren<OverlayButtons>());
    }

    [Fact]
    public void TheAmbientPartsOfTheIslandRunAndATapPlaysItsSound()
    {
        // Six seconds of frames let the ambient objects run before the bird is tapped; any error
        // logged in that time fails the test.
        for (int i = 0; i < 60; i++)
            PlayerLoop.Step(0.1f);
        EventSystem.Click(Island.transform.Find("Bird").gameObject);

        Assert.Empty(Debug.Errors);
        Assert.Equal(3, Island.GetComponentsInChildren<PELNEZAMovingUnit>().Length);
        // Skip(1) means at least two sprite renderers must exist under Sea.
        Assert.NotEmpty(Island.transform.Find("Sea").GetComponentsInChildren<SpriteRenderer>().Skip(1));
        Assert.NotEmpty(Island.transform.Find("Bird").GetComponent<AudioSource>().Played);
        Assert.NotEmpty(SingletonMonobehaviour<PELNEZAAudioManager>.Instance.GetComponent<AudioSource>().Played);
    }

    [Fact]
    public void RewardBuildingsInStockAreTheGivenMinusThePlacedAndAreSaved()
    {
        var inventory = SingletonMonobehaviour<PELNEZARewardBuildingInventory>.Instance;
        // Two parks given and one placed leave 1 in stock, and after Reload Park is still listed
        // as available.
        inventory.AddBuilding("Park", 2);
        Build<GridTile>("Park", 3, 3);
        Assert.Equal(1, inventory.GetAmountAvailable("Park"));

        Reload();
        Assert.Equal(new[] { "Park" }, SingletonMonobehaviour<PELNEZARewardBuildingInventory>.Instance.AvailableBuildings);
    }

    [Fact]
    public void AnActivatedParkMakesTheIslandHappier()
    {
        var park = Build<PELNEZACommunityBuilding>("Park", 3, 3, instant: true);
        // A park placed instantly adds no happiness; once UpgradeImmediately activates it,
        // GlobalHappiness reads 10 after a 1.1 s step.
        PlayerLoop.Step(1.1f);
        Assert.Equal(0, GameState.GlobalHappiness);

        park.UpgradeImmediately();
        PlayerLoop.Step(1.1f);

        Assert.Equal(10, GameState.GlobalHappiness);
    }
}

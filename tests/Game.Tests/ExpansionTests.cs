/*
 * Expansion tests: tapping a locked block opens a popup with cash and gold costs; buying with too
 * little gold opens a refusal, while buying with enough unlocks the block, which then holds after
 * a reload and counts toward the expansions achievement. After a reload the horses keep to locked
 * land, a road over the new block becomes a Bridge, and the next block costs more gold. The cash
 * cost is scaled up from a building's income, and a save migrated to version 5 pays the gold cost
 * in cash.
 */
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using PELNEZAEnums;
using UnityEngine;
using Xunit;

public class ExpansionTests : GameSceneTest
{
    private static ExpansionPopupView Popup { get { return Popups.CurrentPopup.GetComponent<ExpansionPopupView>(); } }

    private static string Label(string name)
    {
        return Popup.GetComponentsInChildren<LocalizedText>(true).Single(t => t.name == name).LocalizedString.Translate();
    }

    [Fact]
    public void ATappedLockedBlockIsBoughtWithGoldSavedAndCountedAndTheHorsesKeepOffIt()
    {
        Tap(15, 5);
        Assert.Equal("75,000", Label("_cashCost"));
        Assert.Equal("25", Label("_goldCost"));
        // Gold is 0 here, so the purchase is refused with a generic popup, which is then closed.
        Popup.OnBuyWithGoldClicked();
        Assert.IsType<GenericPopupState>(Popups.CurrentPopup);
        Popups.CurrentPopup.ClosePopup();

        // Exactly 25 gold is earned, so a purchase that works leaves the balance at 0.
        GameState.EarnCurrencies(new Currencies("Gold", 25), null);
        Popup.OnBuyWithGoldClicked();
        Assert.Null(Popups.CurrentPopup);
        Assert.Equal(0m, GameState.Balance.GetValue("Gold"));
        // The achievement is checked only after a step of just over one second.
        PlayerLoop.Step(1.1f);
        Assert.Equal(1, Object.FindObjectOfType<PELNEZAAchievementManager>()[AchievementType.Expansions].Level);
        Reload();

        Assert.True(Island.grid[15, 5].Unlocked);
        Assert.NotEmpty(Island.GetComponentsInChildren<PELNEZAMovingUnit>());
        // Each horse's cell, cut down to whole grid indices, must still be locked.
        Assert.All(Island.GetComponentsInChildren<PELNEZAMovingUnit>(), horse => Assert.False(Island.grid[(int)horse.position.u, (int)horse.position.v].Unlocked));
        Hud.OpenRoadSelectionPopup();
        Tap(19, 5);
        // A road placed at 19,5 on the newly unlocked block is built as a Bridge.
        Assert.Equal("Bridge", Island.grid[19, 5].Tile.name);
        Popups.CloseRecursive();
        Tap(5, 15);
        // After one expansion the next block costs 30 gold in place of 25.
        Assert.Equal("30", Label("_goldCost"));
    }

    [Fact]
    public void AnIncomeAboveTheMinimumIsScaledUpToTheFreeRoomOfTheLand()
    {
        var shop = Island.Builder.GetPrefab("Shop").GetComponent<PELNEZAFestivalSystem.CommercialFestivalBuilding>();
        shop.baseProfitCurrencies = new Currencies("Cash", 200000);
        shop.profitTime = 3600;
        // The cash and gold here are for placing the shop.
        GameState.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 100), null);
        Island.Builder.Build(shop.gameObject, new GridIndex(1, 1), false, true);
        Tap(15, 5);
        // 200,000 an hour from 4 of the 100 cells of land: 5,000,000 an hour, for 0.75 hours.
        Assert.Equal("3,750,000", Label("_cashCost"));
    }

    [Fact]
    public void APlayerFromBeforeTheNewCostsPaysTheGoldCostInCash()
    {
        // Only the game storage is migrated, as a save made before the new costs would be.
        new PELNEZAMigrator.MigratorToVersion5().Migrate(new Dictionary<StorageLifecycle, Storage> { { StorageLifecycle.Game, Storage.Get(StorageLifecycle.Game) } });
        Tap(5, 15);
        // The migrated save is quoted only a cash price for the block at 5,15, and paying exactly
        // that amount unlocks it.
        Assert.Equal("625,000", Label("_cashCost"));
        GameState.EarnCurrencies(new Currencies("Cash", 625000), null);
        Popup.OnBuyWithCashClicked();
        Assert.True(Island.grid[5, 15].Unlocked);
    }
}

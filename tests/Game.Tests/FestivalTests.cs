/*
 * Runs the festival on its shipped balance data, from placing the park through the timed delivery
 * phases to the end reward or a missed deadline. It also covers the wallet's soft and hard caps,
 * saving mid-phase, the park's rides as construction and deliveries progress, and how the
 * character message waits for the world map. Phase changes are observed through
 * Manager.FestivalDirector's events and the Phase string. Time moves through Pass, so each phase's
 * 24-hour timer can be checked to the hour.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXBERO.Core;
using LanvoRix;
using PELNEZAFestivalSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The festival of the shipped balance data, from its start to its reward, with its park.
/// </summary>
public class FestivalTests : FestivalTest
{
    [Fact]
    public void FestivalRunsFromThePlacedParkThroughItsDeliveriesToItsReward()
    {
        var events = new List<string>();
        // Records each phase's base key in order; a null new phase is written as "end".
        Manager.FestivalDirector.FestivalPhaseChangedEvent += (f, oldPhase, newPhase) => events.Add(newPhase == null ? "end" : newPhase.Props.BaseKey);
        Manager.FestivalDirector.FestivalStoppedEvent += f => events.Add("stopped");
        // No message starting with "Balance entry" may be logged while the balance data loads.
        Assert.DoesNotContain(Debug.Messages, m => m.StartsWith("Balance entry"));
        Assert.Equal("funFairFestival1_build", Phase);

        // The first popup is closed, then the building intro's Next leads to the build prompt.
        Popups.CurrentPopup.ClosePopup();
        var intro = Assert.IsType<FestivalBuildingIntroPopupState>(Popups.CurrentPopup);
        ((FestivalBuildingIntroPopupView)intro.View).OnNextClicked();
        var prompt = Assert.IsType<FestivalBuildingPopupState>(Popups.CurrentPopup);
        GameState.EarnCurrencies(new Currencies("Cash", 1000), null);
        ((FestivalBuildingPopupView)prompt.View).OnBuildClicked();
        var placing = Assert.IsType<BuildConfirmPopupState>(Popups.CurrentPopup);
        placing.MoveTo(new GridIndex(2, 2));
        placing.Confirm();
        var park = City.isometricIsland.grid[2, 2].Tile.GetComponent<FestivalBuilding>();
        // After placing the park, the build prompt is no longer available.
        Assert.False(FestivalBuildingPopupRequest.DoRequestIfAvailable());
        Pass(park.constructionTime);
        PlayerLoop.Step(0.1f);
        Assert.Equal("funFairFestival1_delivery1", Phase);

        // Each phase changes exactly 24 hours after its delivery: the phase is unchanged after 23
        // h, and one more hour moves it on.
        for (int delivery = 1; delivery <= 3; delivery++)
        {
            Deliver();
            Pass(23 * 3600);
            Assert.Equal("funFairFestival1_delivery" + delivery, Phase);
            Pass(3600);
        }

        Assert.Equal("funFairFestival1_end3", Phase);
        Assert.Contains("[Analytics] festival1_delivery3_done", Debug.Messages);
        Festival.Wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Token, 10), null);
        // Closes the popups in front until the reward popup is on top.
        while (!(Popups.CurrentPopup is FestivalRewardPopupState))
            Popups.CurrentPopup.ClosePopup();
        var cash = GameState.Balance.GetValue("Cash");

        ((FestivalRewardPopupView)Popups.CurrentPopup.View).OnContinueClicked();

        // Continuing pays 50 cash and adds one reward building to the inventory.
        Assert.Equal(cash + 50, GameState.Balance.GetValue("Cash"));
        Assert.Equal(1, SingletonMonobehaviour<PELNEZARewardBuildingInventory>.Instance.GetAmountAvailable("funFairFestival1_reward"));
        Assert.False(Manager.IsFestivalActive);
        // Three delivery phases, the end phase, then the null phase and the stop, in that order.
        Assert.Equal(new[] { "funFairFestival1_delivery1", "funFairFestival1_delivery2", "funFairFestival1_delivery3", "funFairFestival1_end3", "end", "stopped" }, events);
        // Once the demolish time has passed, the park's tile is empty.
        Pass(park.demolishTime + 1);
        Assert.Null(City.isometricIsland.grid[2, 2].Tile);
    }

    [Fact]
    public void MissedDeadlineEndsWithTheStarsOfTheDeliveriesMadeAndNoRewardBuilding()
    {
        BuildPark();
        Deliver();
        // One delivery, a day to reach delivery2, then three idle days reach end1 with one star.
        Pass(86400);
        Pass(3 * 86400);

        Assert.Equal("funFairFestival1_end1", Phase);
        Assert.Equal(1, Festival.NumberOfStars);
        Popups.CloseRecursive();
        // At this point the Delivery tab request brings up the reward popup.
        FestivalPopupRequest.DoRequestIfAvailable(FestivalPopupTab.Delivery);
        ((FestivalRewardPopupState)Popups.CurrentPopup).OnClaimReward();
        // A missed deadline gives no reward building.
        Assert.Equal(0, SingletonMonobehaviour<PELNEZARewardBuildingInventory>.Instance.GetAmountAvailable("funFairFestival1_reward"));
        Assert.False(Manager.IsFestivalActive);
    }

    [Fact]
    public void RewardPopupOpensOnAnIslandWithoutTheRewardBuilding()
    {
        var builder = City.isometricIsland.Builder;
        // Removes the reward building's prefab from the builder, so the island can't place it.
        builder.prefabs = builder.prefabs.Where(p => p.name != "funFairFestival1_reward").ToArray();
        BuildPark();
        // Four idle days end the festival with no delivery made.
        Pass(4 * 86400);
        Popups.CloseRecursive();

        Assert.True(FestivalPopupRequest.DoRequestIfAvailable(FestivalPopupTab.Delivery));
        Assert.IsType<FestivalRewardPopupState>(Popups.CurrentPopup);
    }

    [Fact]
    public void ARideHiddenAndShownAgainMovesAgain()
    {
        var ride = BuildPark().GetComponentsInChildren<FestivalBuildingChild>().Last();
        var tween = ride.gameObject.AddComponent<Tweening.Tweener>();
        // Injects the tweener into the private _buildingTweeners field, so that StartAnimating
        // drives it.
        typeof(FestivalBuildingChild).GetField("_buildingTweeners", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ride, new[] { tween });
        ride.StartAnimating();

        ride.HideBuilding();
        ride.ShowBuilding();
        Assert.True(tween.IsPlaying);
    }

    [Fact]
    public void WalletKeepsToThePhaseCapsAndGivesBackWhatDidNotFit()
    {
        BuildPark();
        var wallet = Festival.Wallet;
        var changes = new List<long>();
        // Records the crate balance on every change event.
        wallet.BalanceChangedEvent += (oldBalance, newBalance, source) => changes.Add(newBalance.GetValue(FestivalCurrencyType.Crate));

        // 30 crates against the crate cap of 25 return 5 as left over.
        var leftOver = wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Crate, 30), null);
        // 1000 tokens all fit, and the change event reports crates still at 25.
        var tokensLeft = wallet.Earn(new FestivalCurrencies(FestivalCurrencyType.Token, 1000), null);
        // The wallet is full of crates, so the one crate comes straight back. No change event
        // fires, so only two 25s are recorded.
        var crateLeft = wallet.Earn(new FestivalCurrencies(FestivalCurrencyType.Crate, 1), null);

        Assert.Equal(5, leftOver.Amount);
        Assert.True(tokensLeft.IsEmpty());
        Assert.Equal(1, crateLeft.GetValue(FestivalCurrencyType.Crate));
        Assert.Equal(new long[] { 25, 25 }, changes);

        // Raising crates to the hard cap lets 25 more fit, for 50 in all. A spend of 51 fails and
        // leaves the 50 in the wallet.
        wallet.IncreaseToHardCap(FestivalCurrencyType.Crate);
        Assert.Equal(0, wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Crate, 25), null).Amount);
        Assert.False(wallet.Spend(new FestivalCurrencies(FestivalCurrencyType.Crate, 51), null));
        Assert.Equal(50, wallet.GetValue(FestivalCurrencyType.Crate));
    }

    [Fact]
    public void SavedFestivalComesBackInTheMiddleOfAPhase()
    {
        BuildPark();
        Deliver();
        Pass(86400);
        Deliver();
        // 40 crates are earned, but only 25 fit under the cap; Battery's cap is raised before the
        // save.
        Festival.Wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Crate, 40), null);
        Festival.Wallet.IncreaseToHardCap(FestivalCurrencyType.Battery);
        // One hour into delivery2, with its delivery already made.
        Pass(3600);

        Reload();

        Assert.Equal("funFairFestival1_delivery2", Phase);
        Assert.True(Manager.GetFirstRequirement<FestivalDeliveryRequirement>().IsCompleted);
        Assert.Equal(25, Festival.Wallet.GetValue(FestivalCurrencyType.Crate));
        Assert.Equal(50, Festival.Wallet.SoftCap.GetValue(FestivalCurrencyType.Battery));
        // 24 h minus the hour already passed leaves 23 h on the phase timer after the reload.
        Assert.Equal(23 * 3600, FestivalTimeRequirement.GetEarliestTimeRequirement(Festival.CurrentPhase).RemainingTime, 0);
        Assert.NotNull(Manager.GetFirstActivity<FestivalCurrenciesExchange>());
        // Those 23 h complete the phase, and delivery3 begins.
        Pass(23 * 3600);
        Assert.Equal("funFairFestival1_delivery3", Phase);
    }

    [Fact]
    public void ParkShowsItsAttractionsAsItIsBuiltAndBreaksTheRideOfEachDelivery()
    {
        var park = Build<FestivalBuilding>("funFairFestival1_building", 2, 2);
        var rides = park.GetComponentsInChildren<FestivalBuildingChild>(true);
        // At 30% of construction, the first two of the four rides are visible.
        Pass(park.constructionTime * 0.3);
        Assert.Equal(new[] { true, true, false, false }, rides.Select(r => r.gameObject.activeSelf));

        Pass(park.constructionTime);
        PlayerLoop.Step(0.1f);
        Assert.All(rides, r => Assert.True(r.gameObject.activeSelf));
        // A ride counts as broken when its sprite uses the greyscale material.
        System.Func<FestivalBuildingChild, bool> isBroken = r => r.GetComponent<SpriteRenderer>().material
            == SingletonMonobehaviour<MaterialAssetCollection>.Instance.GetAsset(PELNEZAEnums.MaterialType.SpriteGreyScale);
        // The finished park breaks the first ride. The second delivery phase restores it and
        // breaks the second, and that state survives a reload.
        Assert.Equal(new[] { true, false, false, false }, rides.Select(isBroken));

        Deliver();
        Pass(86400);
        Assert.Equal(new[] { false, true, false, false }, rides.Select(isBroken));

        Reload();
        rides = City.isometricIsland.grid[2, 2].Tile.GetComponentsInChildren<FestivalBuildingChild>(true);
        Assert.Equal(new[] { false, true, false, false }, rides.Select(isBroken));
    }

    [Fact]
    public void CharacterMessageWaitsForTheWorldMapToCloseAndShowsOnce()
    {
        Popups.CloseRecursive();
        var worldMap = SingletonMonobehaviour<WorldMapController>.Instance;
        // While the world map shows, the park's message is held back and no popup opens.
        SetWorldMap(worldMap, true);
        BuildPark();
        Assert.Null(Popups.CurrentPopup);

        // Hiding the map releases the waiting building intro, and closing it leads to the festival
        // popup.
        SetWorldMap(worldMap, false);
        var message = Assert.IsType<FestivalBuildingIntroPopupState>(Popups.CurrentPopup);
        message.ClosePopup();
        Assert.IsType<FestivalPopupState>(Popups.CurrentPopup);
        Popups.CloseRecursive();

        Reload();
        // Passes unless the building intro is on top again after the reload.
        Assert.Null(Popups.CurrentPopup is FestivalBuildingIntroPopupState ? Popups.CurrentPopup : null);
    }

    [Fact]
    public void OneBackClosesTheWorldMapAndTheMessageWaitingBehindItStaysOpen()
    {
        Popups.CloseRecursive();
        Object.FindObjectOfType<HUDState>().OpenWorldMap();
        BuildPark();
        Assert.Null(Popups.CurrentPopup);

        // A single Back closes the map, and the message waiting behind it becomes the current
        // popup.
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Step(0.1f);
        Assert.False(SingletonMonobehaviour<WorldMapController>.Instance.IsWorldMapVisible);
        Assert.IsType<FestivalBuildingIntroPopupState>(Popups.CurrentPopup);
    }

    /// <summary>
    /// Fakes a world-map visibility change. It sets IsWorldMapVisible through reflection, then
    /// reads the private event's delegate field and invokes its listeners with (visible, false).
    /// The delegate is null when nothing has subscribed.
    /// </summary>
    private static void SetWorldMap(WorldMapController worldMap, bool visible)
    {
        typeof(WorldMapController).GetProperty("IsWorldMapVisible").SetValue(worldMap, visible);
        var handler = (System.MulticastDelegate)typeof(WorldMapController).GetField("WorldMapVisibilityEvent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(worldMap);
        if (handler != null)
            handler.DynamicInvoke(visible, false);
    }
}

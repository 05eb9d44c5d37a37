/*
 * Tests the shop popup as it is opened from the HUD buttons. The constructor, and Start again
 * after a restart, builds the scene, steps a frame and closes the popups that opened. Shop is the
 * view of the current popup, and Rows joins each item's translated texts with " for " so that a
 * row reads as product for price. Store purchases go through BillingService, which pays only when
 * told to, and server settings switch the sale on and off.
 */
using System;
using System.Linq;
using Billing;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using PELNEZAEnums;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop in the game scene as the host builds it, opened from the main screen's buttons.
/// </summary>
public class ShopTests : GameTest
{
    private static PELNEZAGameState GameState { get { return SingletonMonobehaviour<PELNEZAGameState>.Instance; } }
    private static PopupManager Popups { get { return SingletonMonobehaviour<PopupManager>.Instance; } }
    private static HUDState Hud { get { return UnityEngine.Object.FindObjectOfType<HUDState>(); } }
    private static ShopPopupView Shop { get { return (ShopPopupView)Popups.CurrentPopup.View; } }

    public ShopTests()
    {
        Start();
    }

    private static void Start()
    {
        GameScene.Build();
        PlayerLoop.Step(0.1f);
        Popups.CloseRecursive();
    }

    private static string[] Rows()
    {
        // For example, the texts 1,000 Cash and 10 Gold give the row 1,000 Cash for 10 Gold.
        return Shop.Items.Select(item => item.GetComponentsInChildren<LocalizedText>().Select(t => t.LocalizedString.Translate()))
            .Select(texts => string.Join(" for ", texts)).ToArray();
    }

    [Fact]
    public void CashIsBoughtWithGoldFromTheCashButtonAndRefusedWithoutIt()
    {
        GameState.EarnCurrencies(new Currencies("Gold", 15), null);
        Hud.OpenCashPopup();
        Assert.Equal("1,000 Cash for 10 Gold", Rows()[0]);

        Shop.Items[0].OnItemClicked();
        // The second click finds only 5 gold left from the 15, so it is refused with a popup.
        Shop.Items[0].OnItemClicked();

        Assert.Equal(5m, GameState.Balance.GetValue("Gold"));
        Assert.Equal(1000m, GameState.Balance.GetValue("Cash"));
        // The game stats count the gold spent on exchanging it for cash.
        Assert.Equal(10, SingletonMonobehaviour<PELNEZAGameStats>.Instance.GetValue("GoldSpent_CashExchange", 0));
        Assert.Equal("You don't have enough gold for that.", Popups.CurrentPopup.GetComponentsInChildren<LocalizedText>()[1].LocalizedString.Translate());
    }

    private static ShopMenuTabs[] ActiveTabs()
    {
        // Tab indices map to ShopMenuTabs by value, and only the active tabs are kept.
        return Enumerable.Range(0, Shop.TabView.TotalTabsAmount).Where(Shop.TabView.IsTabActive).Select(i => (ShopMenuTabs)i).ToArray();
    }

    [Fact]
    public void TheShopButtonShowsEveryTabThatHasProductsAndSwitchesBetweenThem()
    {
        Hud.OpenCraneShopPopup();
        // The crane button opens only the Cranes tab.
        Assert.Equal(new[] { ShopMenuTabs.Cranes }, ActiveTabs());
        Popups.CloseRecursive();

        Hud.OpenShopPopup();
        Assert.Equal(new[] { ShopMenuTabs.Gold, ShopMenuTabs.Cash, ShopMenuTabs.Cranes }, ActiveTabs());
        Assert.Equal("50 Gold", Rows()[0].Split(" for ")[0]);
        Shop.OnTabClicked((int)ShopMenuTabs.Cranes);
        Assert.Equal(new[] { "1 Crane", "2 Cranes" }, Rows().Select(r => r.Split(" for ")[0]));
        Assert.Equal((int)ShopMenuTabs.Cranes, Shop.TabView.ActiveTabIndex);
    }

    [Fact]
    public void GoldFromTheStoreIsGivenOnlyWhenPaid()
    {
        Hud.OpenGoldPopup();
        Shop.Items[0].OnItemClicked();
        // An unpaid purchase gives nothing.
        Assert.True(GameState.Balance.IsEmpty());

        // Makes the next store purchase succeed.
        BillingService.PayNextPurchase();
        Shop.Items[0].OnItemClicked();
        Assert.Equal(50m, GameState.Balance.GetValue("Gold"));
    }

    [Fact]
    public void ABoughtCraneIsOneMoreBuildSlotAfterARestartToo()
    {
        var builders = SingletonMonobehaviour<PELNEZABuilderManager>.Instance;
        int slots = builders.MaxBuildCount;
        Hud.OpenCraneShopPopup();
        Shop.Items[0].OnItemClicked();
        // Unpaid, so the number of slots is unchanged.
        Assert.Equal(slots, builders.MaxBuildCount);

        BillingService.PayNextPurchase();
        Shop.Items[0].OnItemClicked();
        Assert.Equal(slots + 1, builders.MaxBuildCount);

        // Saved, restarted and rebuilt, the extra slot is still there.
        Storage.SaveAll();
        Restart();
        Start();
        Assert.Equal(slots + 1, SingletonMonobehaviour<PELNEZABuilderManager>.Instance.MaxBuildCount);
    }

    [Fact]
    public void WhileACashSaleRunsTheCashTabListsTheSalesProducts()
    {
        var game = ServiceLocator.Find<IGameInterface>();
        // A cash sale that expires two hours from now; ForcePullRequest applies the settings.
        game.GetServerSettings()["sale"] = "CashSale";
        game.GetServerSettings()["saleExpiration"] = DateTime.UtcNow.AddHours(2).Ticks;
        game.ForcePullRequest();
        Hud.OpenSalePopup();
        Assert.Equal("1,500 Cash for 10 Gold", Rows()[0]);
        Shop.OnTabClicked((int)ShopMenuTabs.Gold);
        Assert.Equal("50 Gold", Rows()[0].Split(" for ")[0]);
        Shop.OnTabClicked((int)ShopMenuTabs.Cash);

        // With the sale removed and the settings pulled again, the open Cash tab shows the normal
        // row.
        game.GetServerSettings().Remove("sale");
        game.ForcePullRequest();
        Assert.Equal("1,000 Cash for 10 Gold", Rows()[0]);
    }
}

using System;
using System.Linq;
using Billing;
using IXBERO.Core;
using LanvoRix;
using PELNEZA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The starter deals, unlocking buildings and gift codes, in the game scene as the host builds it.
/// </summary>
public class StoreTests : GameTest, IDisposable
{
    private CityIsland _city;

    private static PELNEZAGameState GameState { get { return SingletonMonobehaviour<PELNEZAGameState>.Instance; } }
    private static PopupManager Popups { get { return SingletonMonobehaviour<PopupManager>.Instance; } }
    private static StarterDealsManager Deals { get { return SingletonMonobehaviour<StarterDealsManager>.Instance; } }
    private static decimal Cash { get { return GameState.Balance.GetValue("Cash"); } }

    public StoreTests()
    {
        _city = GameScene.Build();
        PlayerLoop.Step(0.1f);
        Popups.CloseRecursive();
    }

    void IDisposable.Dispose()
    {
        DateTimeWrapper.Clock = () => DateTime.UtcNow;
        Dispose();
    }

    [Fact]
    public void AStarterDealIsGivenOnlyWhenPaidAndOnce()
    {
        Popups.RequestPopup(new StarterDealsPopupRequest());
        var popup = (StarterDealsPopupState)Popups.CurrentPopup;
        var cashItem = popup.GetComponentsInChildren<StarterDealItem>()[0];
        int cranes = SingletonMonobehaviour<PELNEZABuilderManager>.Instance.MaxBuildCount;

        popup.HandleCashIAPClicked();
        Assert.False(Deals.HasBoughtCashProduct);
        Assert.Equal(0m, Cash);

        BillingService.PayNextPurchase();
        popup.HandleCashIAPClicked();
        Assert.True(Deals.HasBoughtCashProduct);
        Assert.Equal(Deals.CashProduct.Currencies.GetValue("Cash"), Cash);
        Assert.Equal(cranes + Deals.CashProduct.CraneCount, SingletonMonobehaviour<PELNEZABuilderManager>.Instance.MaxBuildCount);
        Assert.False(cashItem.GetComponentInChildren<Button>().interactable);

        BillingService.PayNextPurchase();
        popup.HandleCashIAPClicked();
        Assert.Equal(Deals.CashProduct.Currencies.GetValue("Cash"), Cash);
        Assert.Same(popup, Popups.CurrentPopup);

        BillingService.PayNextPurchase();
        popup.HandleGoldIAPClicked();
        Assert.Equal(2, GameState.Level);
        Assert.False(Deals.IsActiveAndAvailable);
        Assert.Null(Popups.CurrentPopup);
    }

    [Fact]
    public void TheStarterDealsPopupCountsDownAndClosesWhenTheDealsEnd()
    {
        bool? available = null;
        Deals.StarterDealsAvailableChangedEvent += a => available = a;
        var end = Deals.EndDateTime;
        DateTimeWrapper.Clock = () => end.AddHours(-1);
        Popups.RequestPopup(new StarterDealsPopupRequest());
        var timer = Popups.CurrentPopup.GetComponentsInChildren<LocalizedText>()[0];
        Assert.Equal("0d 1h 0m 0s", timer.LocalizedString.Translate());

        DateTimeWrapper.Clock = () => end.AddSeconds(1);
        PlayerLoop.Step(0.1f);

        Assert.False(available);
        Assert.Null(Popups.CurrentPopup);

        Popups.RequestPopup(new StarterDealsPopupRequest());
        Assert.Null(Popups.CurrentPopup);
        DateTimeWrapper.Clock = () => end.AddHours(-1);
        PlayerLoop.Step(0.1f);
        Assert.True(available);
    }

    private PELNEZAUnlockBuilding OpenHarbour()
    {
        var builder = _city.isometricIsland.Builder;
        GameState.EarnCurrencies(new Currencies("Cash", 100), null);
        var harbour = builder.Build(builder.GetPrefab("Harbour"), new GridIndex(3, 3), false, false).GetComponent<PELNEZAUnlockBuilding>();
        harbour.FinishConstruction();
        PlayerLoop.Step(0.1f);
        EventSystem.Click(harbour.gameObject);
        Assert.IsType<UnlockBuildingPopupState>(Popups.CurrentPopup);
        return harbour;
    }

    [Fact]
    public void TheUnlockBuildingIsUnlockedWithEnoughCash()
    {
        var harbour = OpenHarbour();
        GameState.EarnCurrencies(harbour.UpgradeCost, null);

        ((UnlockBuildingPopupState)Popups.CurrentPopup).BuyWithCash();

        Assert.Null(Popups.CurrentPopup);
        Assert.Equal(0m, Cash);
        var timing = IXBERO.Storage.Storage.Get(IXBERO.Storage.StorageLifecycle.Game).GetDictionary("Timing");
        timing["BaseTime"] = timing.GetLong("BaseTime", 0) + (long)((harbour.UpgradeTime + 1) * 1e7);
        PlayerLoop.Step(0.1f);
        Assert.True(harbour.Activated);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void UnlockingWithTooLittleMoneyIsRefused()
    {
        var harbour = OpenHarbour();
        var popup = (UnlockBuildingPopupState)Popups.CurrentPopup;

        popup.BuyWithCash();
        popup.BuyWithGold();

        Assert.False(harbour.IsUpgrading);
        Assert.False(harbour.Activated);
        Assert.IsType<GenericPopupState>(Popups.CurrentPopup);
        Assert.False(popup.Closed);
    }

    private static GiftsPopupView OpenGifts(string code)
    {
        Popups.RequestPopup(new GiftsPopupRequest());
        var view = (GiftsPopupView)Popups.CurrentPopup.View;
        view.RedeemField.text = code;
        return view;
    }

    [Fact]
    public void AGiftCodeIsRedeemedOnceThenRefused()
    {
        SingletonMonobehaviour<PELNEZAWebService>.Instance.giftCodes["WELCOME"] = "1|Cash=500|Gold=5";
        var view = OpenGifts(" WELCOME ");
        Assert.NotEmpty(view.GetComponentsInChildren<LocalizedText>()[0].LocalizedString.Translate());

        view.OnRedeemClicked();

        Assert.Equal(500m, Cash);
        Assert.Equal(5m, GameState.Balance.GetValue("Gold"));
        Assert.IsType<GenericPopupState>(Popups.CurrentPopup);
        Popups.CloseRecursive();

        view = OpenGifts("WELCOME");
        view.OnRedeemClicked();
        Assert.Equal(500m, Cash);
        Assert.Equal("You have already used this gift code.", Popups.CurrentPopup.GetComponentsInChildren<LocalizedText>()[1].LocalizedString.Translate());
        Assert.True(view.RedeemButton.enabled);
    }

    [Fact]
    public void AnEmptyCodeSendsNothingAndAnUnknownOneIsRefused()
    {
        var view = OpenGifts("  ");
        view.OnRedeemClicked();
        Assert.IsType<GiftsPopupState>(Popups.CurrentPopup);

        view.RedeemField.text = "NOSUCHCODE";
        view.OnRedeemClicked();
        Assert.Equal("This code is unknown.", Popups.CurrentPopup.GetComponentsInChildren<LocalizedText>()[1].LocalizedString.Translate());
        Assert.True(GameState.Balance.IsEmpty());
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using PELNEZA;
using PELNEZAFestivalSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The festival of the shipped balance data, run on a made clock.
/// </summary>
public class FestivalTests : GameTest, IDisposable
{
    private static readonly DateTime StartDate = new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc);

    private DateTime _now = StartDate.AddHours(1);

    public FestivalTests()
    {
        DateTimeWrapper.Clock = () => _now;
    }

    public new void Dispose()
    {
        DateTimeWrapper.Clock = () => DateTime.UtcNow;
        base.Dispose();
    }

    private static FestivalSystemManager StartManager()
    {
        new GameObject("FestivalSystem").AddComponent<FestivalSystemManager>();
        PlayerLoop.Step(0.1f);
        return SingletonMonobehaviour<FestivalSystemManager>.Instance;
    }

    private static Festival Festival
    {
        get { return SingletonMonobehaviour<FestivalSystemManager>.Instance.FestivalDirector.CurrentFestival; }
    }

    private static string Phase
    {
        get { return Festival.CurrentPhase == null ? null : Festival.CurrentPhase.Props.BaseKey; }
    }

    /// <summary>
    /// Earns what the current delivery asks for and delivers it.
    /// </summary>
    private static void Deliver(FestivalSystemManager manager)
    {
        var delivery = manager.GetFirstRequirement<FestivalDeliveryRequirement>();
        Assert.True(Festival.Wallet.Earn(delivery.Props.Currencies, null).IsEmpty());
        Assert.True(delivery.Deliver());
    }

    private void PassTime(double seconds)
    {
        _now = _now.AddSeconds(seconds);
        PlayerLoop.Step(0.1f);
    }

    [Fact]
    public void FestivalRunsThroughItsPhasesFromStartDateToEnd()
    {
        var manager = StartManager();
        var events = new List<string>();
        manager.FestivalDirector.FestivalPhaseChangedEvent += (f, oldPhase, newPhase) => events.Add(newPhase == null ? "end" : newPhase.Props.BaseKey);
        manager.FestivalDirector.FestivalStoppedEvent += f => events.Add("stopped");

        Assert.DoesNotContain(Debug.Messages, m => m.StartsWith("Balance entry"));
        Assert.True(manager.IsFestivalActive);
        Assert.Equal("funFairFestival1_delivery1", Phase);
        Assert.NotNull(manager.GetFirstActivity<FestivalCurrenciesExchange>());
        Assert.Equal("funFairFestival1_building", manager.GetFirstActivity<FestivalTokenGenerator>().Props.BuildingName);

        for (int delivery = 1; delivery <= 3; delivery++)
        {
            Deliver(manager);
            PassTime(23 * 3600);
            Assert.Equal("funFairFestival1_delivery" + delivery, Phase);
            PassTime(3600);
        }

        Assert.Equal("funFairFestival1_end3", Phase);
        Assert.Equal(3, Festival.NumberOfStars);
        Assert.Contains("[Analytics] festival1_delivery3_done", Debug.Messages);

        manager.GetFirstRequirement<FestivalRewardAcceptedRequirement>().AcceptReward();

        Assert.False(manager.IsFestivalActive);
        Assert.Equal(new[] { "funFairFestival1_delivery2", "funFairFestival1_delivery3", "funFairFestival1_end3", "end", "stopped" }, events);
        _now = Festival.Props.ExpireDate;
        PlayerLoop.Step(0.1f);
        Assert.Null(Festival);
    }

    [Fact]
    public void MissedDeadlineEndsWithTheStarsOfTheDeliveriesMade()
    {
        var manager = StartManager();
        Deliver(manager);
        PassTime(86400);

        PassTime(3 * 86400);

        Assert.Equal("funFairFestival1_end1", Phase);
        Assert.Equal(1, Festival.NumberOfStars);
    }

    [Fact]
    public void WalletKeepsToThePhaseCapsAndGivesBackWhatDidNotFit()
    {
        var wallet = StartManager().FestivalDirector.CurrentFestival.Wallet;
        var changes = new List<long>();
        wallet.BalanceChangedEvent += (oldBalance, newBalance, source) => changes.Add(newBalance.GetValue(FestivalCurrencyType.Crate));

        var leftOver = wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Crate, 30), null);
        var tokensLeft = wallet.Earn(new FestivalCurrencies(FestivalCurrencyType.Token, 1000), null);
        var crateLeft = wallet.Earn(new FestivalCurrencies(FestivalCurrencyType.Crate, 1), null);

        Assert.Equal(5, leftOver.Amount);
        Assert.True(tokensLeft.IsEmpty());
        Assert.Equal(1, crateLeft.GetValue(FestivalCurrencyType.Crate));
        Assert.Equal(new long[] { 25, 25 }, changes);

        wallet.IncreaseToHardCap(FestivalCurrencyType.Crate);
        Assert.Equal(0, wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Crate, 25), null).Amount);
        Assert.False(wallet.Spend(new FestivalCurrencies(FestivalCurrencyType.Crate, 51), null));
        Assert.Equal(50, wallet.GetValue(FestivalCurrencyType.Crate));
    }

    [Fact]
    public void SavedFestivalComesBackInTheMiddleOfAPhase()
    {
        var manager = StartManager();
        Deliver(manager);
        PassTime(86400);
        Deliver(manager);
        Festival.Wallet.Earn(new FestivalCurrency(FestivalCurrencyType.Crate, 40), null);
        Festival.Wallet.IncreaseToHardCap(FestivalCurrencyType.Battery);
        PassTime(3600);
        manager.Serialize();
        Storage.SaveAll();

        Restart();
        manager = StartManager();

        Assert.Equal("funFairFestival1_delivery2", Phase);
        Assert.True(manager.GetFirstRequirement<FestivalDeliveryRequirement>().IsCompleted);
        Assert.Equal(25, Festival.Wallet.GetValue(FestivalCurrencyType.Crate));
        Assert.Equal(50, Festival.Wallet.SoftCap.GetValue(FestivalCurrencyType.Battery));
        Assert.Equal(23 * 3600, FestivalTimeRequirement.GetEarliestTimeRequirement(Festival.CurrentPhase).RemainingTime);
        Assert.NotNull(manager.GetFirstActivity<FestivalCurrenciesExchange>());
        PassTime(23 * 3600);
        Assert.Equal("funFairFestival1_delivery3", Phase);
    }
}

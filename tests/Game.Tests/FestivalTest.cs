using System;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using PELNEZA;
using PELNEZAFestivalSystem;
using UnityEngine;

/// <summary>
/// The game scene during the festival of the shipped balance data, on a made clock that moves with
/// the game clock.
/// </summary>
public abstract class FestivalTest : GameTest, IDisposable
{
    protected static readonly DateTime StartDate = new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc);

    private DateTime _now = StartDate.AddHours(1);

    protected CityIsland City { get; private set; }

    protected FestivalTest()
    {
        DateTimeWrapper.Clock = () => _now;
        Start();
    }

    public new void Dispose()
    {
        DateTimeWrapper.Clock = () => DateTime.UtcNow;
        base.Dispose();
    }

    protected static PopupManager Popups { get { return SingletonMonobehaviour<PopupManager>.Instance; } }

    protected static FestivalSystemManager Manager { get { return SingletonMonobehaviour<FestivalSystemManager>.Instance; } }

    protected static Festival Festival { get { return Manager.FestivalDirector.CurrentFestival; } }

    protected static string Phase { get { return Festival.CurrentPhase == null ? null : Festival.CurrentPhase.Props.BaseKey; } }

    protected static PELNEZAGameState GameState { get { return SingletonMonobehaviour<PELNEZAGameState>.Instance; } }

    protected void Start()
    {
        AdsTests.StartServices();
        City = GameScene.Build();
        new GameObject("Ads").AddComponent<LanvoRix.Ads.PELNEZACurrentAdsManager>();
        new GameObject("FestivalVideos").AddComponent<FestivalVideoAdsManager>();
        PlayerLoop.Step(0.1f);
    }

    protected void Reload()
    {
        Manager.Serialize();
        Storage.SaveAll();
        Restart();
        Start();
    }

    /// <summary>
    /// Moves both clocks on, as if the time had passed, then runs a frame.
    /// </summary>
    protected void Pass(double seconds)
    {
        _now = _now.AddSeconds(seconds);
        var timing = Storage.Get(StorageLifecycle.Game).GetDictionary("Timing");
        timing["BaseTime"] = timing.GetLong("BaseTime", 0) + (long)(seconds * 1e7);
        PlayerLoop.Step(0.1f);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.Step(0.1f);
    }

    protected T Build<T>(string prefab, int u, int v) where T : Component
    {
        GameState.EarnCurrencies(new Currencies("Cash", 1000), null);
        var tile = City.isometricIsland.Builder.Build(City.isometricIsland.Builder.GetPrefab(prefab), new GridIndex(u, v), false, false);
        return tile == null ? null : tile.GetComponent<T>();
    }

    /// <summary>
    /// Builds the festival park and waits for it, which begins the first delivery.
    /// </summary>
    protected FestivalBuilding BuildPark()
    {
        var park = Build<FestivalBuilding>("funFairFestival1_building", 2, 2);
        Pass(park.constructionTime);
        PlayerLoop.Step(0.1f);
        Popups.CloseRecursive();
        return park;
    }

    /// <summary>
    /// Earns what the current delivery asks for and delivers it.
    /// </summary>
    protected static void Deliver()
    {
        var delivery = Manager.GetFirstRequirement<FestivalDeliveryRequirement>();
        Festival.Wallet.Earn(delivery.Props.Currencies, null);
        delivery.Deliver();
    }
}

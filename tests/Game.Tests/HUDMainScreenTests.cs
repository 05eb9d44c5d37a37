/*
 * Checks the main HUD against game state: the balance, level and XP figures, the order in which
 * Back closes things, sale timers, ad-effect offers and their clocks, quest badges, the visiting
 * bar's ring and the wandering horses. A separate fixture checks the festival park's tile icons.
 * Most tests change state through PELNEZAGameState, storage dictionaries or singletons, then step
 * the player loop and read HUD children by name. The time tests rewrite stored tick values before
 * a restart, so the restored clock can be compared in game seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using IXBERO.Scheduling;
using IXBERO.Storage;
using LanvoRix;
using PELNEZAFestivalSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The main screen's figures, keys, sale, ad effects and badges, and the game scene's fields.
/// </summary>
public partial class HUDTests
{
    private static PELNEZAGameState GameState { get { return SingletonMonobehaviour<PELNEZAGameState>.Instance; } }
    private static PELNEZAAdEffectManager AdEffects { get { return SingletonMonobehaviour<PELNEZAAdEffectManager>.Instance; } }

    /// <summary>
    /// Finds the single transform with that name, inactive ones included, and returns its own
    /// activeSelf; a parent's state is not considered.
    /// </summary>
    private static bool Shown(string name)
    {
        return View.GetComponentsInChildren<Transform>(true).Single(t => t.name == name).gameObject.activeSelf;
    }

    /// <summary>
    /// A new game whose videos are unlocked, so the ad effects' buttons offer them.
    /// </summary>
    private void StartWithVideos()
    {
        WriteSave(StorageLifecycle.Forever, "{\"VideoRewards2\":{\"dictionary\":{\"UnlockStartTime\":0}}}");
        Restart();
        Start();
        // One step after the start, so the HUD reflects the loaded save.
        PlayerLoop.Step(0.1f);
    }

    [Fact]
    public void TheHUDShowsTheBalanceLevelAndXPAndFollowsThem()
    {
        GameState.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 10) + new Currencies("XP", 100), null);
        // 100 XP brings the level to 2 with the bar half full; cash is shown with a thousands
        // separator.
        Assert.Equal(new[] { "1,000", "10", "2", "100" }, new[] { "_cashLabel", "_goldLabel", "_levelLabel", "_xpLabel" }.Select(n => View.transform.Find(n).GetComponent<LocalizedText>().LocalizedString.Translate()));
        Assert.Equal(0.5f, View.GetComponentsInChildren<UnityEngine.UI.Slider>(true).Single(s => s.name == "_xpBar").value, 3);

        GameState.SpendCurrencies(new Currencies("Cash", 400), null);
        Assert.Equal("600", View.transform.Find("_cashLabel").GetComponent<LocalizedText>().LocalizedString.Translate());
    }

    [Fact]
    public void BackDismissesTheTopPopupThenTheHUDsOrderRuns()
    {
        Hud.OpenWorldMap();
        Hud.OpenSettingsPopup();
        Popups.RequestPopup(GenericPopupRequest.GetInfoPopup(PELNEZA.Translation.Localization.Key("ok"), null, null, false));

        // Each Back handles one layer: popups first, then the world map. The last Back here does
        // not request a quit.
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Step(0.1f);
        Assert.IsType<GenericPopupState>(Popups.CurrentPopup);
        Popups.CurrentPopup.ClosePopup();

        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Step(0.1f);
        Assert.Null(Popups.CurrentPopup);
        Assert.True(WorldMapController.Instance.IsWorldMapVisible);
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Step(0.1f);
        Assert.False(WorldMapController.Instance.IsWorldMapVisible);
        Assert.False(Application.QuitRequested);
    }

    [Fact]
    public void ASaleDisappearsFromTheHUDWhenItExpires()
    {
        var game = ServiceLocator.Find<IGameInterface>();
        game.GetServerSettings()["sale"] = "GoldSale";
        // The sale comes from server settings, expires an hour ahead and is applied by the forced
        // pull.
        game.GetServerSettings()["saleExpiration"] = DateTime.UtcNow.AddHours(1).Ticks;
        game.ForcePullRequest();
        PlayerLoop.Step(0.1f);
        Assert.True(Shown("_goldSaleTimer") && Shown("_goldBarSale"));

        // Moving the expiry to now hides the timer and the bar after one step.
        SingletonMonobehaviour<PELNEZASaleManager>.Instance.CurrentSale.Expiration = DateTime.UtcNow;
        PlayerLoop.Step(0.1f);
        Assert.False(Shown("_goldSaleTimer") || Shown("_goldBarSale"));
    }

    [Fact]
    public void ATapOnAnAdEffectButtonOffersItsVideoAndTheSpeedUpButtonOffersTheFasterClock()
    {
        StartWithVideos();
        // Clicks the Button under an ad effect's HUD button, inactive children included.
        Action<Type> tap = effect => EventSystem.Click(View.TryGetAdEffectButton(effect).GetComponentInChildren<UnityEngine.UI.Button>(true).gameObject);
        tap(typeof(ExtraCollectAdEffect));
        Assert.Equal("Watch a video and collect 2x the profit of your buildings for 15m 0s.", Text(Popups.CurrentPopup, "_bodytext"));
        Popups.CloseRecursive();

        Hud.SpeedUpTime();
        Assert.Equal("Watch a video and time on your island runs 2x as fast for 15m 0s.", Text(Popups.CurrentPopup, "_bodytext"));
        ((GenericPopupState)Popups.CurrentPopup).GreenButton();
        PlayerLoop.Step(0.1f);
        // Accepting the speed-up offer doubles the game clock's scale.
        Assert.Equal(2, Timing.GameScale);

        tap(typeof(TimeAdEffect));
        // With the time effect running, its button shows the time left instead of an offer.
        Assert.Equal("14m 59s remaining", Text(Popups.CurrentPopup, "_bodytext"));
    }

    [Fact]
    public void ACollectionCountsDoubleWhileTheExtraCollectEffectRuns()
    {
        GameState.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 100), null);
        var shop = _city.isometricIsland.Builder.Build(_city.isometricIsland.Builder.GetPrefab("Shop"), new GridIndex(3, 3), false, true).GetComponent<CommercialFestivalBuilding>();
        PlayerLoop.Step(0.1f);
        var cash = GameState.Balance.GetValue("Cash");
        var timing = Storage.Get(StorageLifecycle.Game).GetDictionary("Timing");
        // Moves the stored game time forward by the shop's profit time in ticks (1e7 per second),
        // so the profit is ready.
        timing["BaseTime"] = timing.GetLong("BaseTime", 0) + (long)(shop.ProfitTime * 1e7);
        AdEffects.CreateEffect<ExtraCollectAdEffect>(900);
        PlayerLoop.Step(0.1f);

        EventSystem.Click(shop.gameObject);
        // With the extra-collect effect running, the click pays 100 cash.
        Assert.Equal(cash + 100, GameState.Balance.GetValue("Cash"));
    }

    [Fact]
    public void ASpeedEffectThatEndedWhileTheGameWasClosedDoubledOnlyItsOwnMinutes()
    {
        AdEffects.CreateEffect<TimeAdEffect>(900);
        var hour = TimeSpan.FromHours(1).Ticks;
        var timing = Storage.Get(StorageLifecycle.Game).GetDictionary("Timing");
        var gameTime = timing.GetLong("BaseTime", 0) * 1e-7;
        // Moves the session start and the effect's two stored times an hour back, so the 900 s
        // effect lies wholly in the past.
        timing["StartTicks"] = timing.GetLong("StartTicks", 0) - hour;
        var times = (List<object>)Storage.Get(StorageLifecycle.Game).GetDictionary("AdEffects")[typeof(TimeAdEffect).FullName];
        times[0] = (long)times[0] - hour;
        times[1] = (long)times[1] - hour;

        Storage.SaveAll();
        Restart();
        Start();
        Assert.Null(AdEffects.GetEffect<TimeAdEffect>());
        // 15 minutes at 2x give 30 game minutes, plus 45 at 1x, for 75 in all; the scale is back
        // to 1.
        Assert.Equal(75 * 60, Timing.GameTime - gameTime, 0);
        Assert.Equal(1, Timing.GameScale);
    }

    [Fact]
    public void EachQuestBadgeCountsItsOwnQuestsAsTheyProgress()
    {
        PlayerLoop.Step(1f);
        // A watched video advances a daily quest, so only the daily badge shows.
        SingletonMonobehaviour<PELNEZAGameStats>.Instance.AddQuestVideoWatched();
        PlayerLoop.Step(1f);
        Assert.True(Shown("_dailyQuestBadge"));
        Assert.False(Shown("_rewardBadge"));

        // 50 XP completes a reward, and its badge counts 1.
        GameState.EarnCurrencies(new Currencies("XP", 50), null);
        Popups.CloseRecursive();
        PlayerLoop.Step(1f);
        Assert.Equal("1", Text(View, "_rewardBadgeCount"));
    }

    [Fact]
    public void TheVisitingBarsRingShowsTheVisitedPlayersLevelProgress()
    {
        new QuanoTroServer().Publish(new QuanoTroServer.Player { InstallUuid = "p1", Name = "Ann", Level = 7, LevelProgress = 45, Votes = 3 });
        SingletonMonobehaviour<PELNEZAVisitingIslandsManager>.Instance.Visit(SingletonMonobehaviour<PELNEZAQuanoTroServices>.Instance.GetPlayers().Single());

        var ring = View.GetComponentInChildren<VisitingIslandHUDBar>(true).GetComponentsInChildren<UnityEngine.UI.Image>(true).Single(i => i.name == "_levelRadialFill");
        // A level progress of 45 fills the ring to 0.45.
        Assert.Equal(0.45f, ring.fillAmount, 3);
    }

    [Fact]
    public void TheBuildButtonShowsOnTheIsland()
    {
        Assert.True(Shown("BuildButton"));
    }

    [Fact]
    public void TheHorsesKeepWandering()
    {
        var horses = _city.isometricIsland.GetComponentsInChildren<PELNEZAMovingUnit>();
        // Over each of three simulated minutes, at least one horse ends up somewhere other than
        // where it started.
        for (int minute = 0; minute < 3; minute++)
        {
            var start = horses.Select(h => h.position).ToList();
            for (int i = 0; i < 600; i++)
                PlayerLoop.Step(0.1f);
            Assert.Contains(horses, h => !h.position.Equals(start[Array.IndexOf(horses, h)]));
        }
    }
}

/// <summary>
/// The festival park of the game scene.
/// </summary>
public class FestivalParkIconTests : FestivalTest
{
    /// <summary>
    /// Both park icons show together a minute after the park is built, and again a minute after a
    /// reload.
    /// </summary>
    [Fact]
    public void TheParksEntranceTokensAndItsDeliveryShowTheirIconsTogetherAlsoAfterARestart()
    {
        var park = BuildPark();
        Pass(60);
        Assert.True(park.GetComponentInChildren<FestivalEntranceGridTileIcon>(true).gameObject.activeSelf);
        Assert.True(park.GetComponentInChildren<FestivalDeliveryGridTileIcon>(true).gameObject.activeSelf);

        Reload();
        Pass(60);
        var tile = City.isometricIsland.grid[2, 2].Tile;
        Assert.True(tile.GetComponentInChildren<FestivalEntranceGridTileIcon>(true).gameObject.activeSelf);
        Assert.True(tile.GetComponentInChildren<FestivalDeliveryGridTileIcon>(true).gameObject.activeSelf);
    }
}

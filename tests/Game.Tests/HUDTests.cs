/*
 * Drives the game scene's HUD through its public actions and checks what its view shows and which
 * popup each action leaves on top. The constructor calls Start, which builds the scene, steps one
 * frame and closes every popup, so each test begins at the island view with an empty popup stack.
 * The static properties look their objects up again on every access, so they keep working after
 * Restart replaces the scene. Tests that restart call Start again themselves, which rebuilds the
 * scene and replaces _city.
 */
using System;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;
using Xunit;

/// <summary>
/// The main screen of the game scene, built as the host builds it.
/// </summary>
public partial class HUDTests : GameTest
{
    /// <summary>
    /// Island returned by GameScene.Build in Start; it is replaced whenever Start runs again after
    /// a restart.
    /// </summary>
    private CityIsland _city;

    private static PopupManager Popups { get { return SingletonMonobehaviour<PopupManager>.Instance; } }
    /// <summary>
    /// FindObjectOfType searches the live scene on each call, so the result follows a rebuilt
    /// scene; View casts the HUD's view and throws if it is not a HUDView.
    /// </summary>
    private static HUDState Hud { get { return UnityEngine.Object.FindObjectOfType<HUDState>(); } }
    private static HUDView View { get { return (HUDView)Hud.View; } }
    private static WorldMapController WorldMap { get { return WorldMapController.Instance; } }

    public HUDTests()
    {
        // xUnit makes a new instance for every fact, so each test gets a freshly built scene.
        Start();
    }

    private void Start()
    {
        _city = GameScene.Build();
        // The frame is stepped before closing so that anything the first frame opens is already on
        // the stack when CloseRecursive runs.
        PlayerLoop.Step(0.1f);
        Popups.CloseRecursive();
    }

    private static string Text(Component root, string name)
    {
        // Looks through inactive children too; Single throws when no label or more than one label
        // has the name, so a renamed label fails the test instead of passing quietly.
        return root.GetComponentsInChildren<LocalizedText>(true).Single(t => t.name == name).LocalizedString.Translate();
    }

    [Fact]
    public void TheHUDShowsTheIslandsFiguresAndFollowsTheViewState()
    {
        // Funds the house placed next so the build is not refused for lack of money.
        SingletonMonobehaviour<PELNEZAGameState>.Instance.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 10), null);
        _city.isometricIsland.Builder.Build(_city.isometricIsland.Builder.GetPrefab("House"), new GridIndex(3, 3), false, true);
        PlayerLoop.Step(0.1f);
        Popups.CloseRecursive();

        // After one frame the single house shows as a population of 10.
        Assert.Equal("10", Text(View, "_populationLabel"));
        Assert.Equal(HUDViewState.Island, View.ViewState);
        // Opening the world map switches the view state and hides BuildButton.
        Hud.OpenWorldMap();
        Assert.Equal(HUDViewState.WorldMap, View.ViewState);
        Assert.False(View.transform.Find("BuildButton").gameObject.activeSelf);
        Hud.OpenWorldMap();
        // A placement confirmation for a park puts the view in the Confirm state, and emptying the
        // popup stack brings it back to Island.
        Popups.RequestPopup(new BuildConfirmPopupRequest(_city.isometricIsland.Builder.GetPrefab("Park"), false, false));
        Assert.Equal(HUDViewState.Confirm, View.ViewState);
        Popups.CloseRecursive();
        Assert.Equal(HUDViewState.Island, View.ViewState);

        var game = ServiceLocator.Find<IGameInterface>();
        // Only CashSale is written, so the cash sale timer shows while the gold sale timer stays
        // inactive.
        game.GetServerSettings()["sale"] = "CashSale";
        // The expiry is stored as UTC ticks two hours ahead. After a 0.1 s step about 1:59:59.9 is
        // left, and the label shows it in whole seconds as 1h 59m 59s.
        game.GetServerSettings()["saleExpiration"] = DateTime.UtcNow.AddHours(2).Ticks;
        // The settings only reach the HUD after a forced pull and a frame step.
        game.ForcePullRequest();
        PlayerLoop.Step(0.1f);
        Assert.Equal("1h 59m 59s", Text(View.GetComponentsInChildren<HUDTimer>(true).Single(t => t.name == "_cashSaleTimer"), "_timerLabel"));
        Assert.False(View.GetComponentsInChildren<HUDTimer>(true).Single(t => t.name == "_goldSaleTimer").gameObject.activeSelf);
    }

    [Fact]
    public void EachButtonOpensItsPopup()
    {
        // Pairs each HUD action with the popup state type it must leave on top; several actions
        // share QuestPopupState or GenericPopupState. The method groups are bound to the HUDState
        // found while the array is built.
        var buttons = new (Action, Type)[]
        {
            (Hud.OpenCashPopup, typeof(ShopPopupState)), (Hud.OpenRewardsPopup, typeof(QuestPopupState)),
            (Hud.OpenStarterDealsPopup, typeof(StarterDealsPopupState)), (Hud.OpenSocialPopup, typeof(QuanoTroMenuPopupState)),
            (Hud.SpeedUpTime, typeof(GenericPopupState)), (Hud.OpenRoadSelectionPopup, typeof(RoadSelectionPopupState)),
            (Hud.OpenSettingsPopup, typeof(SettingsPopupState)), (Hud.OpenLeaderboardsPopup, typeof(LeaderboardsPopupState)),
            (Hud.OpenBuildDemolishPopup, typeof(BuildDemolishPopupState)), (Hud.OpenDailyQuest, typeof(QuestPopupState)),
            (Hud.OpenCityAdvisorPopup, typeof(GenericPopupState)), (Hud.QuitTutorial, typeof(GenericPopupState)),
        };
        foreach (var (open, popup) in buttons)
        {
            open();
            Assert.IsType(popup, Popups.CurrentPopup);
            // Emptying the stack after each check means the next action is judged on its own.
            Popups.CloseRecursive();
        }
    }

    [Fact]
    public void AWatchedVideoStartsAFifteenMinuteAdEffectWhoseButtonShowsTheTimeLeft()
    {
        // Seeds the forever save with an UnlockStartTime of 0 in VideoRewards2. Restart drops the
        // running scene, so Start must run again to rebuild it from that save.
        WriteSave(StorageLifecycle.Forever, "{\"VideoRewards2\":{\"dictionary\":{\"UnlockStartTime\":0}}}");
        Restart();
        Start();
        PlayerLoop.Step(0.1f);

        // The first press only asks for confirmation; GreenButton accepts it and starts the
        // effect.
        Hud.OnAdEffectButtonPressed<TimeAdEffect>();
        ((GenericPopupState)Popups.CurrentPopup).GreenButton();
        PlayerLoop.Step(0.1f);

        var effect = SingletonMonobehaviour<PELNEZAAdEffectManager>.Instance.GetEffect<TimeAdEffect>();
        // 900 seconds is the fifteen minutes the effect lasts, compared to 0 decimal places; while
        // it runs the game scale reads 2.
        Assert.Equal(900, (effect.EndDateTime - effect.StartDateTime).TotalSeconds, 0);
        Assert.Equal(2, IXBERO.Scheduling.Timing.GameScale);
        // After a 0.1 s step, 899.9 s are left, and the button shows them in whole seconds as 14m
        // 59s.
        Assert.Equal("14m 59s", Text(View.TryGetAdEffectButton(typeof(TimeAdEffect)), "_timeLeft"));

        // Pressing again while the effect runs opens a generic popup in which no _redtext label is
        // active.
        Hud.OnAdEffectButtonPressed<TimeAdEffect>();
        Assert.Null(((GenericPopupState)Popups.CurrentPopup).GetComponent<GenericPopupView>().GetComponentsInChildren<LocalizedText>(true).FirstOrDefault(t => t.name == "_redtext" && t.gameObject.activeSelf));
    }

    [Fact]
    public void EscapeClosesTheWorldMapThenLeavesAVisitThenSendsTheGameAway()
    {
        Hud.OpenWorldMap();
        // Each Escape closes the innermost open thing first: the first press only hides the world
        // map.
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Step(0.1f);
        Assert.False(WorldMap.IsWorldMapVisible);

        // Visiting another player's island enters visiting mode; the next Escape leaves it and
        // restores the Island view state.
        SingletonMonobehaviour<PELNEZAVisitingIslandsManager>.Instance.Visit(new VisitingPlayer { InstallUuid = "p1", Name = "Ann" });
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Step(0.1f);
        Assert.False(WorldMap.InVisitingMode);
        Assert.Equal(HUDViewState.Island, View.ViewState);

        // Only when nothing is left to close does Escape request that the application quit.
        Assert.False(Application.QuitRequested);
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Step(0.1f);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void AVisitedPlayerIsShownAndLikedOnceADayAcrossARestart()
    {
        // A fresh QuanoTroServer publishes exactly one player, so GetPlayers().Single() returns
        // the one who is visited twice.
        new QuanoTroServer().Publish(new QuanoTroServer.Player { InstallUuid = "p1", Name = "Ann", Level = 7, Population = 120, Score = 900 });
        var ann = SingletonMonobehaviour<PELNEZAQuanoTroServices>.Instance.GetPlayers().Single();
        SingletonMonobehaviour<PELNEZAVisitingIslandsManager>.Instance.Visit(ann);

        Assert.Equal(HUDViewState.Visiting, View.ViewState);
        var bar = View.GetComponentInChildren<VisitingIslandHUDBar>(true);
        // The visiting bar's labels show the published level, name, population and score, in that
        // order.
        Assert.Equal(new[] { "7", "Ann", "120", "900" }, new[] { "_levelLabel", "_playerNameLabel", "_popLabel", "_scoreLabel" }.Select(n => Text(bar, n)));

        Hud.Like();
        // Saving before the restart keeps the first like; the second Like after the restart and
        // revisit must not count, so the local count and the server's votes both stay at 1.
        Storage.SaveAll();
        Restart();
        Start();
        SingletonMonobehaviour<PELNEZAVisitingIslandsManager>.Instance.Visit(ann);
        Hud.Like();

        Assert.True(LikeRegistrar.HaveVotedFor("p1"));
        Assert.Equal(1, new QuanoTroServer().GetPlayers().Single().Votes);
        Assert.Equal(1, LikeRegistrar.GetNumberOfLikes("p1"));
    }

    [Fact]
    public void TheLoginButtonIsEnabledOnlyForValidInput()
    {
        View.GetComponentInChildren<VisitingIslandHUDBar>(true).LoginClicked();
        // LoginClicked opens the login popup, whose view is cast to its concrete type to reach the
        // fields and the button.
        var login = (ALDEFENLoginPopupView)Popups.CurrentPopup.View;
        var fields = login.GetComponentsInChildren<UnityEngine.UI.InputField>(true);
        var button = login.GetComponentsInChildren<UnityEngine.UI.Button>(true).Single(b => b.name == "_loginButton");

        // With a two-letter name the button stays disabled, and three letters enable it; the check
        // runs in OnInputChanged, which is called after each change.
        fields[0].text = "an";
        fields[1].text = "secret1";
        login.OnInputChanged();
        Assert.False(button.enabled);
        fields[0].text = "ann";
        login.OnInputChanged();
        Assert.True(button.enabled);

        // Logging in before the account exists leaves a generic popup on top; once the server has
        // the account, logging in leaves no popup open.
        login.OnLoginClicked();
        Assert.IsType<GenericPopupState>(Popups.CurrentPopup);
        Popups.DismissPopup();
        new QuanoTroServer().CreateAccount("ann", "secret1");
        login.OnLoginClicked();
        Assert.Null(Popups.CurrentPopup);
    }

    [Fact]
    public void SkippingTheTutorialAsksFirstAndTheEyeAndLevelButtonsHideAndShow()
    {
        var house = SingletonMonobehaviour<PELNEZAGameState>.Instance;
        house.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 10), null);
        var tile = _city.isometricIsland.Builder.Build(_city.isometricIsland.Builder.GetPrefab("House"), new GridIndex(3, 3), false, true);
        PlayerLoop.Step(0.1f);
        Popups.CloseRecursive();

        // QuitTutorial only asks; the tutorial state becomes Finished only after the green button
        // is pressed.
        Hud.QuitTutorial();
        Assert.NotEqual(PELNEZAEnums.PELNEZATutorialState.Finished, SingletonMonobehaviour<PELNEZATutorialManager>.Instance.State);
        ((GenericPopupState)Popups.CurrentPopup).GreenButton();
        Assert.Equal(PELNEZAEnums.PELNEZATutorialState.Finished, SingletonMonobehaviour<PELNEZATutorialManager>.Instance.State);

        // Each call flips the hidden flag of the placed tile.
        Hud.ToggleBuildingsHidden();
        Assert.True(tile.hidden);
        Hud.ToggleBuildingsHidden();
        Assert.False(tile.hidden);
        // The level icon appears at once, but after the second toggle it is checked as gone only
        // after a 1 s step.
        Hud.ToggleUpgradeLevelView();
        Assert.NotNull(tile.GetComponentInChildren<GridTileIcon>());
        Hud.ToggleUpgradeLevelView();
        PlayerLoop.Step(1f);
        Assert.Null(tile.GetComponentInChildren<GridTileIcon>());
    }
}

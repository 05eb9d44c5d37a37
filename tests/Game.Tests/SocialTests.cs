/*
 * Drives the social features through the same calls the on-screen buttons make, then checks the
 * popups, stored settings, server records and scene objects that result. Each test starts from a
 * fresh scene built by the constructor, which steps one frame and closes every popup. Popup views
 * are reached by casting Popups.CurrentPopup.View, so each step relies on the previous call having
 * put exactly that popup on top. The leaderboard test uses QuanoTroServer both to publish another
 * player and to read back the local player's own record.
 */
using System.Linq;
using IXBERO.Core;
using LanvoRix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Settings, the social menu, accounts, the leaderboards and visiting, each from the main screen of
/// the game scene.
/// </summary>
public class SocialTests : GameTest
{
    /// <summary>
    /// Root of the built scene; the visiting test reads its island grid and its active flag to show
    /// that the own island is hidden during a visit and then restored.
    /// </summary>
    private readonly CityIsland _city;

    private static PopupManager Popups { get { return SingletonMonobehaviour<PopupManager>.Instance; } }
    /// <summary>
    /// Looked up on every access with FindObjectOfType, so it always returns the HUD in the current
    /// scene rather than a cached one.
    /// </summary>
    private static HUDState Hud { get { return Object.FindObjectOfType<HUDState>(); } }

    public SocialTests()
    {
        _city = GameScene.Build();
        // One 0.1 second frame lets start-up code run and open its popups, which the next line
        // removes so that the first popup in each test is the one the test opens itself.
        PlayerLoop.Step(0.1f);
        Popups.CloseRecursive();
    }

    [Fact]
    public void SettingsChooseTheLanguageAndOpenTheFaq()
    {
        Hud.OpenSettingsPopup();
        var settings = (SettingsPopupView)Popups.CurrentPopup.View;
        settings.OnLanguageClicked();
        // Index 1 picks the second language entry in list order; the assertion below expects that
        // entry to be the "nl" culture.
        Popups.CurrentPopup.GetComponentsInChildren<LanguageItem>()[1].OnClicked();

        Assert.Equal("nl", Singleton<PELNEZASettings>.Instance.CultureIdentifier);
        // Choosing a language leaves the settings popup on top, so the FAQ call below still goes
        // to the same view.
        Assert.IsType<SettingsPopupState>(Popups.CurrentPopup);
        settings.OnFaqClicked();
        Assert.Contains(PELNEZAGameConstants.FaqUrl, Application.OpenedUrls);
    }

    [Fact]
    public void TheSocialMenuShowsTheOtherGamesAndOpensTheGifts()
    {
        Hud.OpenSocialPopup();
        var games = Popups.CurrentPopup.GetComponentsInChildren<OtherGameItem>();
        // Each entry is identified by the texture name of its icon, and the order matters because
        // the first entry is the one clicked below.
        Assert.Equal(new[] { "com.examplestudio.harbourgame", "com.examplestudio.farmgame" }, games.Select(g => g.GetComponentInChildren<Image>().sprite.texture.name));
        games[0].OnDownloadButtonClick();
        // The download click is checked only through the log message it writes.
        Assert.Contains(Debug.Messages, m => m.Contains("com.examplestudio.harbourgame stays closed"));

        ((QuanoTroMenuPopupView)Popups.CurrentPopup.View).OnGiftsClicked();
        var gifts = (GiftsPopupView)Popups.CurrentPopup.View;
        gifts.RedeemField.text = "NOSUCHCODE";
        gifts.OnRedeemClicked();
        // The refusal is shown only after a frame, so the step must come before the text is read;
        // index 1 of the localized texts holds the message body.
        PlayerLoop.Step(0.1f);
        Assert.Equal("This code does not exist.", Popups.CurrentPopup.GetComponentsInChildren<LocalizedText>()[1].LocalizedString.Translate());
    }

    [Fact]
    public void AnAccountIsMadeAndLoggedInOnceAName()
    {
        Hud.OpenSocialPopup();
        ((QuanoTroMenuPopupView)Popups.CurrentPopup.View).OnLoginClicked();
        ((ALDEFENLoginPopupView)Popups.CurrentPopup.View).OnCreateClicked();
        var create = (ALDEFENCreatePopupView)Popups.CurrentPopup.View;
        var fields = create.GetComponentsInChildren<InputField>(true);
        // Inactive fields are included in child order: the first field takes the name and the
        // second the password.
        fields[0].text = "ann";
        fields[1].text = "secret1";
        create.OnLoginClicked();

        // A successful create returns to the social menu, and a new server instance accepts the
        // same pair, so the account was stored and not only kept in the view.
        Assert.IsType<QuanoTroMenuPopupState>(Popups.CurrentPopup);
        Assert.True(new QuanoTroServer().Login("ann", "secret1"));
        // Opens the create popup directly by request instead of through the menu.
        Popups.RequestPopup(new ALDEFENCreatePopupRequest());
        create = (ALDEFENCreatePopupView)Popups.CurrentPopup.View;
        fields = create.GetComponentsInChildren<InputField>(true);
        fields[0].text = "ann";
        fields[1].text = "secret2";
        create.OnLoginClicked();
        Assert.Equal("This name is taken.", Popups.CurrentPopup.GetComponentsInChildren<LocalizedText>()[1].LocalizedString.Translate());
        // The refused name keeps its first password, so the second password does not log in.
        Assert.False(new QuanoTroServer().Login("ann", "secret2"));
    }

    [Fact]
    public void ALeaderboardRowVisitsThePlayersIslandAndTheOwnIslandComesBack()
    {
        // Pays for the house below, which is placed instantly so that it is part of the island
        // data of the local player.
        SingletonMonobehaviour<PELNEZAGameState>.Instance.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 10) + new Currencies("XP", 20), null);
        _city.isometricIsland.Builder.Build(_city.isometricIsland.Builder.GetPrefab("House"), new GridIndex(3, 3), false, true);
        PlayerLoop.Step(0.1f);
        // Closes any popups that earning or building opened, so the leaderboards popup opened
        // below is the current one.
        Popups.CloseRecursive();
        // Publishes a second player with two serialised tiles, a Park at (1,2) and a mirrored Road
        // at (0,2); the visited island must later show these names in this order.
        new QuanoTroServer().Publish(new QuanoTroServer.Player
        {
            InstallUuid = "p1", Name = "Ann", Level = 7, Score = 900, Island = "GoneGreenlands",
            IslandData = "{\"tiles\":[{\"name\":\"Park\",\"u\":1,\"v\":2,\"mirrored\":false},{\"name\":\"Road\",\"u\":0,\"v\":2,\"mirrored\":true}]}"
        });

        // Snapshot of the own tiles as name, index and status joined by commas, compared after the
        // visit to prove the island comes back unchanged.
        var ownTiles = string.Join(",", _city.isometricIsland.grid.GetComponentsInChildren<GridTile>().Select(t => t.name + t.index + t.status));
        Hud.OpenLeaderboardsPopup();
        var rows = Popups.CurrentPopup.GetComponentsInChildren<LeaderboardItem>();
        // The other player is listed first and the local player second; the local player's row
        // shows the first eight characters of its install UUID.
        Assert.Equal(new[] { "Ann", SingletonMonobehaviour<PELNEZAQuanoTroServices>.Instance.InstallUuid.Substring(0, 8) },
            rows.Select(r => r.GetComponentsInChildren<LocalizedText>()[1].LocalizedString.Translate()));
        // By this point the server record of the local player carries the house, so the own island
        // data has been published.
        Assert.Contains("House", new QuanoTroServer().GetPlayers().Single(p => p.Name != "Ann").IslandData);
        // Only the local player's row has its _ownEntry marker active; the lookup includes
        // inactive children so that the hidden marker is found too.
        Assert.Equal(new[] { false, true }, rows.Select(r => r.GetComponentsInChildren<Transform>(true).Single(t => t.name.StartsWith("_ownEntry")).gameObject.activeSelf));
        rows[0].OnClicked();

        Assert.Equal(HUDViewState.Visiting, ((HUDView)Hud.View).ViewState);
        Assert.False(_city.gameObject.activeSelf);
        // The visited island lives under a separate VisitedIsland object, whose first child holds
        // one sprite renderer per published tile, named in published order.
        var visited = GameObject.Find("VisitedIsland").transform.GetChild(0);
        Assert.Equal(new[] { "Park", "Road" }, visited.GetComponentsInChildren<SpriteRenderer>().Select(r => r.name));
        Assert.Equal("Park", visited.GetComponentInChildren<SpriteRenderer>().sprite.name);

        Hud.StopVisiting();
        // Leaving the visit takes effect after a frame, which removes VisitedIsland and
        // reactivates the own city.
        PlayerLoop.Step(0.1f);
        Assert.True(_city.gameObject.activeSelf);
        Assert.Null(GameObject.Find("VisitedIsland"));
        Assert.Equal(ownTiles, string.Join(",", _city.isometricIsland.grid.GetComponentsInChildren<GridTile>().Select(t => t.name + t.index + t.status)));
        // Guards against the snapshot comparison passing on an empty grid.
        Assert.Contains("House", ownTiles);
    }
}

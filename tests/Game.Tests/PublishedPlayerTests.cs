using System.Linq;
using LanvoRix;
using UnityEngine;
using Xunit;

/// <summary>
/// The figures that the player's game sends to the game's server, from which the visiting bar of
/// another player shows them.
/// </summary>
public class PublishedPlayerTests : GameSceneTest
{
    [Fact]
    public void OpeningTheLeaderboardsPublishesTheLevelProgressInPercent()
    {
        // 103 XP at level 2 (50 to 150 XP) is 53% of the way to level 3.
        GameState.EarnCurrencies(new Currencies("XP", 103), null);
        Popups.CloseRecursive();

        Hud.OpenLeaderboardsPopup();

        var published = new QuanoTroServer().GetPlayers().Single();
        Assert.Equal(2, published.Level);
        Assert.Equal(53, published.LevelProgress);
    }

    [Fact]
    public void RunsOnOneDataFolderLeaveThePlayerOnceOnTheServer()
    {
        for (int run = 0; run < 3; run++)
        {
            Restart();
            GameScene.Build();
            PlayerLoop.Step(0.1f);
            StorageController.Initialize();
            PlayerLoop.Quit();
        }

        Assert.Single(new QuanoTroServer().GetPlayers());
    }

    [Fact]
    public void ALevelBoughtWithoutItsXPKeepsTheProgressWithinItsRange()
    {
        Popups.RequestPopup(new StarterDealsPopupRequest());
        Billing.BillingService.PayNextPurchase();
        ((StarterDealsPopupState)Popups.CurrentPopup).HandleGoldIAPClicked();
        Assert.Equal(2, GameState.Level);

        Assert.Equal(0f, Object.FindObjectOfType<HUDView>().GetComponentsInChildren<UnityEngine.UI.Slider>(true).Single(s => s.name == "_xpBar").value);
        Hud.OpenLeaderboardsPopup();
        Assert.Equal(0, new QuanoTroServer().GetPlayers().Single().LevelProgress);
    }
}

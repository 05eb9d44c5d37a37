using System.Linq;
using LanvoRix;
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
}

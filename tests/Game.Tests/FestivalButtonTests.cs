using LanvoRix;
using UnityEngine;
using Xunit;

/// <summary>
/// The main screen's festival button, tapped in each part of the festival.
/// </summary>
public class FestivalButtonTests : FestivalTest
{
    [Fact]
    public void WhileTheParkIsBuiltTheButtonOpensNoEmptyFestivalPopup()
    {
        Popups.CloseRecursive();
        Build<GridTile>("funFairFestival1_building", 2, 2);
        var hud = Object.FindObjectOfType<HUDState>();

        hud.OnFestivalPopupRequested();

        Assert.Equal("funFairFestival1_build", Phase);
        Assert.Null(Popups.CurrentPopup);
        Assert.False(hud.View.transform.Find("_festivalButton").gameObject.activeSelf);
    }
}

using LanvoRix;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class BulldozerKeepTests : GameSceneTest
{
    [Fact]
    public void AHouseKeptFromTheBulldozerQueueGoesOnBuilding()
    {
        GameState.EarnCurrencies(new Currencies("Cash", 1000), null);
        var house = Island.Builder.Build(Island.Builder.GetPrefab("House"), new GridIndex(3, 3), false, false).GetComponent<PELNEZABuilding>();
        PlayerLoop.Step(0.1f);
        EventSystem.Click(house.gameObject);
        house.GetComponentInChildren<OverlayButtons>().DemolishButton.onClick.Invoke();

        Hud.OpenBuildDemolishPopup();
        Popups.CurrentPopup.GetComponent<BuildDemolishPopupView>().OnBulldozerQueueClicked();
        Popups.CurrentPopup.GetComponent<BulldozerQueuePopupView>().OnKeepClicked(0);
        Assert.Equal(BuildingState.Constructing, house.State);
        Assert.Empty(Island.destroyer.DemolishList);
    }
}

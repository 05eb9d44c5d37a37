using LanvoRix;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class WorldMapTests : GameSceneTest
{
    private static GameObject Marker(Island island)
    {
        return WorldMapController.Instance.transform.Find(island.ToString()).gameObject;
    }

    private GridTile Build(string prefab, int u, int v)
    {
        GameState.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 1000), null);
        return Island.Builder.Build(Island.Builder.GetPrefab(prefab), new GridIndex(u, v), false, true);
    }

    [Fact]
    public void ActivatingTheHarbourUnlocksTheIslandThatTheWorldMapThenShows()
    {
        var mark = Hud.transform.Find("_worldMapExclamationMark").gameObject;
        Assert.False(mark.activeSelf);
        Build("Harbour", 3, 3);
        PlayerLoop.Step(0.1f);
        Hud.OpenWorldMap();
        EventSystem.Click(Marker(global::Island.BountyBreeze));
        Assert.IsType<GenericPopupState>(Popups.CurrentPopup);
        Popups.CloseRecursive();
        Hud.OpenWorldMap();

        EventSystem.Click(Island.grid[3, 3].Tile.gameObject);
        ((UnlockBuildingPopupState)Popups.CurrentPopup).BuyWithGold();
        Assert.True(mark.activeSelf);
        Reload();

        Hud.OpenWorldMap();
        EventSystem.Click(Marker(global::Island.BountyBreeze));
        Assert.False(WorldMapController.Instance.IsWorldMapVisible);
        Assert.Equal(global::Island.BountyBreeze, City.island);
        Assert.Null(Island.grid[3, 3].Tile);
        Build("House", 5, 5);
        Reload();

        Assert.Equal(global::Island.BountyBreeze, City.island);
        Assert.Equal("House", Island.grid[5, 5].Tile.name);
        Hud.OpenWorldMap();
        EventSystem.Click(Marker(global::Island.GoneGreenlands));
        Assert.True(Island.grid[3, 3].Tile.GetComponent<PELNEZAUnlockBuilding>().Activated);
        Assert.Null(Island.grid[5, 5].Tile);
    }
}

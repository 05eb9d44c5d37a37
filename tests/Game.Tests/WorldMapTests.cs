/*
 * Checks the world map. Activating a harbour unlocks its island and raises the HUD exclamation
 * mark, markers refuse locked islands and switch to unlocked ones, and each island keeps its own
 * tiles across a reload and a switch back. Reload comes from the GameSceneTest base.
 */
using LanvoRix;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class WorldMapTests : GameSceneTest
{
    private static void TapMarker(Island island)
    {
        // Each marker is the child named after the island's enum value.
        EventSystem.Click(WorldMapController.Instance.transform.Find(island.ToString()).gameObject);
    }

    private GridTile Build(string prefab, int u, int v)
    {
        // Grants generous amounts so that any placement or unlock in these tests can be paid for.
        GameState.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 1000), null);
        return Island.Builder.Build(Island.Builder.GetPrefab(prefab), new GridIndex(u, v), false, true);
    }

    [Fact]
    public void ActivatingTheHarbourUnlocksItsIslandAndMarksTheWorldMap()
    {
        var mark = Hud.transform.Find("_worldMapExclamationMark").gameObject;
        Assert.False(mark.activeSelf);
        var harbour = Build("Harbour", 3, 3);
        PlayerLoop.Step(0.1f);
        EventSystem.Click(harbour.gameObject);
        ((UnlockBuildingPopupState)Popups.CurrentPopup).BuyWithGold();
        Assert.True(mark.activeSelf);
        Reload();

        Assert.True(IXBERO.Core.SingletonMonobehaviour<PELNEZAIslandsManager>.Instance.IsUnlocked(global::Island.BountyBreeze));
    }

    [Fact]
    public void TheWorldMapGoesToAnUnlockedIslandWithItsOwnTilesAndRefusesALockedOne()
    {
        Build("House", 3, 3);
        // Unlocks BountyBreeze directly in game state, while DesertShore stays locked.
        GameState.SetValue(PELNEZAIslandsManager.UnlockedKey(global::Island.BountyBreeze), true);
        Hud.OpenWorldMap();
        TapMarker(global::Island.DesertShore);
        // The locked island is refused with a popup, the city stays on GoneGreenlands, and the map
        // is still open after the popup is closed.
        Assert.IsType<GenericPopupState>(Popups.CurrentPopup);
        Assert.Equal(global::Island.GoneGreenlands, City.island);
        Popups.CloseRecursive();
        Assert.True(WorldMapController.Instance.IsWorldMapVisible);

        TapMarker(global::Island.BountyBreeze);
        Assert.False(WorldMapController.Instance.IsWorldMapVisible);
        // The new island starts with an empty grid and does not copy the house from
        // GoneGreenlands.
        Assert.Null(Island.grid[3, 3].Tile);
        Build("Park", 5, 5);
        Reload();

        Assert.Equal(global::Island.BountyBreeze, City.island);
        Assert.Equal("Park", Island.grid[5, 5].Tile.name);
        Hud.OpenWorldMap();
        TapMarker(global::Island.GoneGreenlands);
        // Switching back restores the house and not the Park, so the tiles are kept per island.
        Assert.Equal("House", Island.grid[3, 3].Tile.name);
        Assert.Null(Island.grid[5, 5].Tile);
    }
}

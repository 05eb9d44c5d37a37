using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A test in the game scene as the host builds it, with taps on the island's cells.
/// </summary>
public abstract class GameSceneTest : GameTest
{
    protected CityIsland City;

    protected static PELNEZAGameState GameState { get { return SingletonMonobehaviour<PELNEZAGameState>.Instance; } }
    protected static PopupManager Popups { get { return SingletonMonobehaviour<PopupManager>.Instance; } }
    protected static HUDState Hud { get { return Object.FindObjectOfType<HUDState>(); } }
    protected IsometricIsland Island { get { return City.isometricIsland; } }

    protected GameSceneTest()
    {
        Start();
    }

    private void Start()
    {
        City = GameScene.Build();
        PlayerLoop.Step(0.1f);
        Popups.CloseRecursive();
    }

    protected void Reload()
    {
        Storage.SaveAll();
        Restart();
        Start();
    }

    /// <summary>
    /// A tap in the middle of the cell, on whatever lies there.
    /// </summary>
    protected void Tap(int u, int v)
    {
        var grid = Island.grid;
        var tile = grid[u, v].Tile;
        EventSystem.Click(tile != null ? tile.gameObject : grid.gameObject, grid.transform.position + grid.GetPositionForGridPoint(new GridPoint(u + .5f, v + .5f)));
    }
}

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
    /// Moves the saved game clock on, as if the time had passed, then runs a frame.
    /// </summary>
    protected static void Pass(double seconds)
    {
        var timing = Storage.Get(StorageLifecycle.Game).GetDictionary("Timing");
        timing["BaseTime"] = timing.GetLong("BaseTime", 0) + (long)(seconds * 1e7);
        PlayerLoop.Step(0.1f);
    }

    protected T Build<T>(string prefab, int u, int v, bool instant = false) where T : Component
    {
        GameState.EarnCurrencies(new Currencies("Cash", 1000) + new Currencies("Gold", 100), null);
        var tile = Island.Builder.Build(Island.Builder.GetPrefab(prefab), new GridIndex(u, v), false, instant);
        return tile == null ? null : tile.GetComponent<T>();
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

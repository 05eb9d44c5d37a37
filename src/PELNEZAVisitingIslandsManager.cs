using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Cloud.Boomlagoon.JSON;
using IXBERO.Storage;
using LanvoRix;
using PELNEZAFestivalSystem;
using IXBERO.Core;
using UnityEngine;

/// <summary>
/// The read-only islands shown when visiting.
/// </summary>
public class PELNEZAVisitingIslandsManager : SingletonMonobehaviour<PELNEZAVisitingIslandsManager>
{
    private const string StorageKey = "VisitedIslands";

    public GameObject[] readOnlyIslandPrefabs = new GameObject[0];

    private GameObject _hotAirBalloon;
    private GameObject _visitedIsland;
    private GameObject _ownIsland;

    /// <summary>
    /// The island's prefab; a blank one where its art is missing.
    /// </summary>
    public GameObject GetReadOnlyIslandPrefabByName(Island island)
    {
        var prefab = readOnlyIslandPrefabs.FirstOrDefault(p => p != null && p.name == island.ToString());
        if (prefab == null)
        {
            prefab = new GameObject(island.ToString());
            prefab.SetActive(false);
            readOnlyIslandPrefabs = readOnlyIslandPrefabs.Concat(new[] { prefab }).ToArray();
        }
        return prefab;
    }

    /// <summary>
    /// Visits the player's island: the world map goes into visiting mode, the player's island makes
    /// way for the visited one, built read-only from its data, the main screen shows the player, and
    /// the visit is kept with the islands seen.
    /// </summary>
    public void Visit(VisitingPlayer player)
    {
        var data = JSONObject.Parse(player.IslandData ?? "{}") ?? new JSONObject();
        data["name"] = player.Name;
        var visited = new VisitingIsland(player.Island, player.InstallUuid, data);
        Storage.Get(StorageLifecycle.Forever).GetDictionary(StorageKey)[player.InstallUuid] = visited.ToStorage();
        WorldMapController.Instance.SetWorldMapInVisitingMode(player);
        ShowVisitedIsland(visited);
        ShowHotAirBalloon(player);
        var hud = FindObjectOfType<HUDState>();
        if (hud != null)
            hud.StartVisiting(player.Name, player.Score, player.Population, player.Level, player.LevelProgress);
    }

    /// <summary>
    /// The container builds the visited island's read-only prefab; its tiles are drawn from the
    /// builder's prefabs of the same name, without their buildings' behaviour.
    /// </summary>
    private void ShowVisitedIsland(VisitingIsland visited)
    {
        EndVisit();
        var own = CityIsland.Current;
        own.gameObject.SetActive(false);
        _ownIsland = own.gameObject;
        _visitedIsland = new GameObject("VisitedIsland").AddComponent<PELNEZAIslandContainer>().gameObject;
        var island = _visitedIsland.transform.GetChild(0);
        island.gameObject.SetActive(true);
        foreach (Dictionary<string, object> tile in visited.Data["tiles"] as List<object> ?? new List<object>())
        {
            var prefab = own.isometricIsland.Builder.GetPrefab((string)tile["name"]);
            var shown = new GameObject((string)tile["name"]);
            shown.transform.SetParent(island, false);
            shown.transform.localPosition = own.isometricIsland.grid.GetPositionForGridPoint(new GridPoint(Convert.ToInt32(tile["u"]), Convert.ToInt32(tile["v"])));
            var renderer = shown.AddComponent<SpriteRenderer>();
            renderer.sprite = prefab != null && prefab.GetComponent<SpriteRenderer>() != null ? prefab.GetComponent<SpriteRenderer>().sprite : null;
            renderer.flipX = (bool)tile["mirrored"];
        }
    }

    private void Start()
    {
        WorldMapController.Instance.WorldMapVisibilityEvent += (visible, isVisiting) =>
        {
            if (!isVisiting)
                EndVisit();
        };
    }

    /// <summary>
    /// However the visit ends (the bar's button, the back key), the visited island and its balloon
    /// go and the player's own island comes back.
    /// </summary>
    private void EndVisit()
    {
        if (_hotAirBalloon != null)
            Destroy(_hotAirBalloon);
        if (_visitedIsland != null)
            Destroy(_visitedIsland);
        if (_ownIsland != null)
            _ownIsland.SetActive(true);
        _ownIsland = null;
    }

    /// <summary>
    /// During a festival, a visited island may have a hot-air balloon; a tap collects its reward.
    /// </summary>
    private void ShowHotAirBalloon(VisitingPlayer player)
    {
        var balloons = FestivalSystemManager.IsAvailable ? FestivalSystemManager.Instance.GetFirstActivity<FestivalFindHotAirBalloons>() : null;
        if (balloons == null || !balloons.MaySpawnBalloon(player.InstallUuid, player.Island))
            return;
        _hotAirBalloon = new GameObject("HotAirBalloon");
        Clickable.Instance(_hotAirBalloon).OnClickEvent += target =>
        {
            balloons.CollectBalloon(player.InstallUuid);
            Destroy(_hotAirBalloon);
        };
    }

    public void StopVisiting()
    {
        WorldMapController.Instance.SetWorldMapInNormalMode();
        WorldMapController.Instance.HideWorldMap(SingletonMonobehaviour<PELNEZAIslandsManager>.Instance.CurrentIsland, true);
    }
}

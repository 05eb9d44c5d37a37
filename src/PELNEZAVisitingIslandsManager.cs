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
    /// Visits the player's island: the world map goes into visiting mode, the main screen shows
    /// the player, and the visit is kept with the islands seen.
    /// </summary>
    public void Visit(VisitingPlayer player)
    {
        var data = new JSONObject();
        data["name"] = player.Name;
        var visited = new VisitingIsland(player.Island, player.InstallUuid, data);
        Storage.Get(StorageLifecycle.Forever).GetDictionary(StorageKey)[player.InstallUuid] = visited.ToStorage();
        WorldMapController.Instance.SetWorldMapInVisitingMode(player);
        ShowHotAirBalloon(player);
        var hud = FindObjectOfType<HUDState>();
        if (hud != null)
            hud.StartVisiting(player.Name, player.Score, player.Population, player.Level, player.LevelProgress);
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
        if (_hotAirBalloon != null)
            Destroy(_hotAirBalloon);
        WorldMapController.Instance.SetWorldMapInNormalMode();
        WorldMapController.Instance.HideWorldMap(SingletonMonobehaviour<PELNEZAIslandsManager>.Instance.CurrentIsland, true);
    }
}

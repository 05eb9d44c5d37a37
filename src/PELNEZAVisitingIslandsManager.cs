using System.Linq;
using IXBERO.Cloud.Boomlagoon.JSON;
using IXBERO.Storage;
using IXBERO.Core;
using UnityEngine;

/// <summary>
/// The read-only islands shown when visiting.
/// </summary>
public class PELNEZAVisitingIslandsManager : SingletonMonobehaviour<PELNEZAVisitingIslandsManager>
{
    private const string StorageKey = "VisitedIslands";

    public GameObject[] readOnlyIslandPrefabs = new GameObject[0];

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
        var hud = FindObjectOfType<HUDState>();
        if (hud != null)
            hud.StartVisiting(player.Name, player.Score, player.Population, player.Level, player.Votes);
    }

    public void StopVisiting()
    {
        WorldMapController.Instance.SetWorldMapInNormalMode();
        WorldMapController.Instance.HideWorldMap(SingletonMonobehaviour<PELNEZAIslandsManager>.Instance.CurrentIsland, true);
    }
}

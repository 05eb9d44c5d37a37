using IXBERO.Core;
using UnityEngine;

/// <summary>
/// Attach island prefab to island contianer
/// </summary>
public class PELNEZAIslandContainer : MonoBehaviour
{
    protected void Awake()
    {
        // Assumes both managers already exist when this container wakes, since the island is built
        // in Awake.
        // While visiting, the current island is the visited player's.
        var worldMap = WorldMapController.InstanceIfAvailable;
        Island currentIsland = worldMap != null && worldMap.InVisitingMode ? worldMap.VisitingPlayer.Island : SingletonMonobehaviour<PELNEZAIslandsManager>.Instance.CurrentIsland;
        GameObject island = SingletonMonobehaviour<PELNEZAVisitingIslandsManager>.Instance.GetReadOnlyIslandPrefabByName(currentIsland);
        GameObject islandGO = Instantiate(island, transform);
        // Keeps the prefab's name so the instance carries no "(Clone)" suffix.
        islandGO.name = island.name;
    }
}

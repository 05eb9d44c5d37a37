using System.Linq;
using IXBERO.Core;
using UnityEngine;

/// <summary>
/// The read-only islands shown when visiting.
/// </summary>
public class PELNEZAVisitingIslandsManager : SingletonMonobehaviour<PELNEZAVisitingIslandsManager>
{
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
}

using System.Linq;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The player's island in the game scene: which island it is, its grid and its buildings.
/// </summary>
[RequireComponent(typeof(IsometricIsland))]
public class CityIsland : MonoBehaviour
{
    public Island island;

    public static CityIsland Current { get; private set; }

    public IsometricIsland isometricIsland { get { return GetComponent<IsometricIsland>(); } }

    public PELNEZABuilding[] Buildings
    {
        get { return isometricIsland.grid.GetComponentsInChildren<PELNEZABuilding>().Where(b => b.tile.status == GridTile.Status.Created).ToArray(); }
    }

    private void OnEnable()
    {
        Current = this;
    }

    /// <summary>
    /// Loads the island's saved tiles.
    /// </summary>
    private void Start()
    {
        isometricIsland.grid.Deserialize(island + "Grid");
        var hud = FindObjectOfType<HUDState>();
        if (hud != null)
            hud.OnIslandChange(null, isometricIsland);
    }

    private void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }
}

using System.Collections.Generic;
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

    private bool _loaded;

    public static CityIsland Current { get; private set; }

    public IsometricIsland isometricIsland { get { return GetComponent<IsometricIsland>(); } }

    /// <summary>
    /// The buildings the player can build here: the builder's building prefabs.
    /// </summary>
    public PELNEZABuilding[] Buildings
    {
        get { return isometricIsland.Builder.prefabs.Select(p => p.GetComponent<PELNEZABuilding>()).Where(b => b != null).ToArray(); }
    }

    /// <summary>
    /// The buildings placed on the island, also while a visit hides it.
    /// </summary>
    public List<PELNEZABuilding> BuildingsOnIsland
    {
        get { return isometricIsland.grid.GetComponentsInChildren<PELNEZABuilding>(true).Where(b => b.tile.status == GridTile.Status.Created).ToList(); }
    }

    private void OnEnable()
    {
        Current = this;
    }

    private void Start()
    {
        Load(island);
    }

    /// <summary>
    /// Shows the island's saved tiles; those of the island shown before stay saved under its key.
    /// </summary>
    public void Load(Island shown)
    {
        var grid = isometricIsland.grid;
        grid.Clear();
        island = shown;
        grid.Deserialize(island + "Grid");
        var hud = FindObjectOfType<HUDState>();
        if (hud != null)
            hud.OnIslandChange(_loaded ? isometricIsland : null, isometricIsland);
        _loaded = true;
    }

    private void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }
}

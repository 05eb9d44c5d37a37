using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The blocks of land the island's grid is made of; the cells of an unlocked block can be built on.
/// A tap on a locked block offers it for sale; the blocks bought are saved per island.
/// </summary>
public class PELNEZAExpansions : MonoBehaviour
{
    private const string CostPropertiesKey = "PELNEZAExpansionCostProperties";
    private const string FeatureEnabledKey = "FeatureEnabled";

    [Serializable]
    public class ExpansionBlock
    {
        public GridIndex Origin;
        public GridSize Size;
        public bool Unlocked;

        [NonSerialized]
        public IsometricGrid grid;

        /// <summary>
        /// One of the pieces of land the player starts with.
        /// </summary>
        [NonSerialized]
        public bool Starting;

        /// <summary>
        /// The cells of the block that lie on the island.
        /// </summary>
        public int AvailableElements
        {
            get
            {
                int count = 0;
                for (int u = Origin.u; u < Origin.u + Size.u; u++)
                    for (int v = Origin.v; v < Origin.v + Size.v; v++)
                        if (grid[u, v] != null && grid[u, v].IsVisible)
                            count++;
                return count;
            }
        }

        public bool Contains(GridIndex index)
        {
            return index.u >= Origin.u && index.v >= Origin.v && index.u < Origin.u + Size.u && index.v < Origin.v + Size.v;
        }
    }

    [SerializeField] private IsometricGrid _grid;
    [SerializeField] private List<ExpansionBlock> _blocks = new List<ExpansionBlock>();

    public IEnumerable<ExpansionBlock> AllBlocks { get { return _blocks; } }

    /// <summary>
    /// The pieces of land bought so far; the starting ones do not count.
    /// </summary>
    public int BoughtCount { get { return _blocks.Count(b => b.Unlocked && !b.Starting); } }

    public Currencies GoldCost
    {
        get
        {
            var constants = SingletonMonobehaviour<PELNEZAGameConstants>.Instance;
            return new Currencies("Gold", constants.baseGoldCost + constants.extraGoldCost * BoughtCount);
        }
    }

    /// <summary>
    /// Hours of the player's income, more for each piece bought. A player from before these costs
    /// (MigratorToVersion5 turned them off) pays the gold cost turned into cash instead.
    /// </summary>
    public Currencies CashCost
    {
        get
        {
            var constants = SingletonMonobehaviour<PELNEZAGameConstants>.Instance;
            if (!Storage.Get(StorageLifecycle.Game).GetDictionary(CostPropertiesKey).GetBoolean(FeatureEnabledKey, true))
                return new Currencies("Cash", GoldCost.GetValue("Gold") * constants.goldToCashFactor);
            return new Currencies("Cash", decimal.Ceiling(ProfitPerHourForCashCost * (constants.baseRoiExpansion + constants.extraRoiExpansion * BoughtCount)));
        }
    }

    /// <summary>
    /// The island's cash income per hour, never below the minimum; above it, it is adjusted to the
    /// free buildable room: what the island would earn with that room built on as well.
    /// </summary>
    private decimal ProfitPerHourForCashCost
    {
        get
        {
            decimal income = _grid.GetComponentsInChildren<CommercialProfitBehaviour>().Where(p => p.enabled)
                .Select(p => new { cash = p.Profit.GetValue("Cash"), time = p.GetComponent<PELNEZAFestivalSystem.CommercialFestivalBuilding>().ProfitTime })
                .Where(p => p.time > 0).Sum(p => p.cash * 3600m / (decimal)p.time);
            var minimum = SingletonMonobehaviour<PELNEZAGameConstants>.Instance.minProfitPerHourForCashCost;
            if (income <= minimum)
                return minimum;
            var land = Cells.Where(e => e.Unlocked && e.Type != (int)PELNEZAEnums.SurfaceType.Water).ToList();
            int used = land.Count(e => e.Tile != null);
            return used == 0 ? income : income * land.Count / used;
        }
    }

    private IEnumerable<GridElement> Cells
    {
        get { return Enumerable.Range(0, _grid.sizeU * _grid.sizeV).Select(i => _grid[i / _grid.sizeV, i % _grid.sizeV]); }
    }

    private Dictionary<string, object> Saved
    {
        get { return Storage.Get(StorageLifecycle.Game).GetDictionary(GetComponent<CityIsland>().island + "Expansions"); }
    }

    private void Awake()
    {
        foreach (var block in _blocks)
        {
            block.grid = _grid;
            block.Starting = block.Unlocked;
        }
        UnlockCells();
        _grid.CellTappedEvent += OnCellTapped;
    }

    /// <summary>
    /// The island's grid has loaded: its blocks are those bought on it.
    /// </summary>
    private void OnGridDeserialized()
    {
        var saved = Saved;
        for (int i = 0; i < _blocks.Count; i++)
            _blocks[i].Unlocked = _blocks[i].Starting || saved.GetBoolean(i.ToString(), false);
        UnlockCells();
    }

    private void UnlockCells()
    {
        foreach (var block in _blocks)
            for (int u = block.Origin.u; u < block.Origin.u + block.Size.u; u++)
                for (int v = block.Origin.v; v < block.Origin.v + block.Size.v; v++)
                    if (_grid[u, v] != null)
                        _grid[u, v].Unlocked = block.Unlocked;
    }

    private void OnCellTapped(GridElement element)
    {
        if (element.Unlocked || SingletonMonobehaviour<PopupManager>.Instance.CurrentPopup != null)
            return;
        var block = _blocks.FirstOrDefault(b => b.Contains(element.Index));
        if (block != null)
            SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new ExpansionPopupRequest(this, block));
    }

    /// <summary>
    /// Unlocks the block that the player has paid for, and saves it.
    /// </summary>
    public void Unlock(ExpansionBlock block)
    {
        block.Unlocked = true;
        Saved[_blocks.IndexOf(block).ToString()] = true;
        UnlockCells();
    }
}

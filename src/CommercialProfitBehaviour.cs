using System;
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;
using PELNEZAEnums;
using PELNEZAFestivalSystem;

/// <summary>
/// The profit of a commercial building: once it is built and staffed, each cycle of its profit time
/// on the game clock makes a profit that the player collects, which starts the next cycle.
/// </summary>
public class CommercialProfitBehaviour : ProfitBehaviour
{
    private const string ProfitTimeKey = "profitTime";

    public Currencies profitPerLevel = new Currencies("Cash", 25) + new Currencies("XP", 1);

    private double _profitTime = -1;

    private CommercialFestivalBuilding Building { get { return GetComponent<CommercialFestivalBuilding>(); } }

    public bool ProfitReady { get; private set; }

    /// <summary>
    /// Whether a running cycle will make a profit: started, staffed, not yet ready, and not
    /// stopped while the building produces for a festival.
    /// </summary>
    public bool ProfitPending { get { return enabled && !ProfitReady && _profitTime >= 0 && Building.Employees > 0; } }

    public double ProfitTimeLeft { get { return _profitTime < 0 ? Building.ProfitTime : Math.Max(0, _profitTime - Timing.GameTime); } }

    /// <summary>
    /// The profit of a cycle at the building's level.
    /// </summary>
    public Currencies CurrentProfit { get { return ProfitAt(Building.CurrentLevel); } }

    /// <summary>
    /// The profit of the running cycle: none without employees.
    /// </summary>
    public Currencies Profit { get { return Building.Employees > 0 ? CurrentProfit : Currencies.Zero; } }

    /// <summary>
    /// What going from one level to the other adds to a cycle's profit; an activatable building's
    /// activation adds its base profit.
    /// </summary>
    public Currencies CalcUpgradeProfit(int fromLevel, int toLevel, int maximumLevel, bool activatable)
    {
        if (toLevel > maximumLevel)
            return Currencies.Zero;
        var profit = activatable && fromLevel == 0 ? Building.baseProfitCurrencies : Currencies.Zero;
        for (int level = Math.Max(fromLevel, 1) + 1; level <= toLevel; level++)
            profit += profitPerLevel;
        return profit;
    }

    public void StartCycle()
    {
        _profitTime = Timing.GameTime + Building.ProfitTime;
        ProfitReady = false;
    }

    public void Collect()
    {
        if (!ProfitReady)
            return;
        var profit = Profit;
        // While a video's extra-collect effect runs, the profit counts its multiplier times.
        if (PELNEZAAdEffectManager.IsAvailable && PELNEZAAdEffectManager.Instance.GetEffect<ExtraCollectAdEffect>() != null)
            profit *= ExtraCollectAdEffect.Multiplier;
        SingletonMonobehaviour<PELNEZAGameState>.Instance.EarnCurrencies(profit, this);
        var icons = GetComponentInChildren<GridTileIconManager>();
        if (icons != null)
            icons.RemoveIcon(GridTileIconType.Profit);
        StartCycle();
        Building.tile.grid.Serialize(Building.tile);
    }

    private Currencies ProfitAt(int level)
    {
        return level < 1 ? Currencies.Zero : Building.baseProfitCurrencies + CalcUpgradeProfit(1, level, level, false);
    }

    private void Update()
    {
        if (ProfitReady || _profitTime < 0 || Timing.GameTime < _profitTime || Building.Employees == 0)
            return;
        ProfitReady = true;
        var icons = GetComponentInChildren<GridTileIconManager>();
        if (icons != null)
            icons.SetIcon<GridTileIcon>(GridTileIconType.Profit);
    }

    private void OnSerialize(Dictionary<string, object> values)
    {
        values[ProfitTimeKey] = _profitTime;
    }

    private void OnDeserialize(Dictionary<string, object> values)
    {
        _profitTime = Convert.ToDouble(values.Get(ProfitTimeKey, (object)-1d));
    }
}

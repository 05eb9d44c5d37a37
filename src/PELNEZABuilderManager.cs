using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using LanvoRix;

/// <summary>
/// The cranes: each building under construction or being upgraded on the island uses one.
/// </summary>
public class PELNEZABuilderManager : SingletonMonobehaviour<PELNEZABuilderManager>
{
    public delegate void BuildCountChangedEventHandler(int used, int total);
    public event BuildCountChangedEventHandler BuildCountChangedEvent;

    public int maxBuildCount = 2;

    private int _lastCount;

    public int MaxBuildCount { get { return maxBuildCount; } }
    public int CurrentBuildCount { get { return BuildingsInWork.Count; } }

    /// <summary>
    /// The buildings of the current island that cranes work on, the first to finish first.
    /// </summary>
    public List<PELNEZABuilding> BuildingsInWork
    {
        get
        {
            if (CityIsland.Current == null)
                return new List<PELNEZABuilding>();
            return CityIsland.Current.BuildingsOnIsland
                .Where(b => b.State == BuildingState.Constructing || b.IsUpgrading)
                .OrderBy(b => b.IsUpgrading ? b.UpgradeTimeLeft : b.ConstructionTimeLeft).ToList();
        }
    }

    private void Update()
    {
        int count = CurrentBuildCount;
        if (count != _lastCount)
        {
            _lastCount = count;
            if (BuildCountChangedEvent != null)
                BuildCountChangedEvent(count, MaxBuildCount);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using PELNEZA.Translation;
using UnityEngine;

/// <summary>
/// A list of buildings in work, each with the time until it is done.
/// </summary>
public abstract class WorkQueuePopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _list;
    #pragma warning restore 0649

    protected List<PELNEZABuilding> _buildings = new List<PELNEZABuilding>();

    public void SetItems(IEnumerable<PELNEZABuilding> buildings, System.Func<PELNEZABuilding, double> timeLeft)
    {
        _buildings = buildings.ToList();
        _list.LocalizedString = Localization.Lines(buildings.Select(b => Localization.Format("{0} {1}", b.LocalName, Localization.TimeSpan(System.TimeSpan.FromSeconds(System.Math.Ceiling(timeLeft(b))), true))));
    }

    /// <summary>
    /// The speed-up button of the building on that line.
    /// </summary>
    public void OnSpeedupClicked(int index)
    {
        Speedup(_buildings[index]);
    }

    protected abstract void Speedup(PELNEZABuilding building);
}

public class CraneQueuePopupView : WorkQueuePopupView
{
    protected override void Speedup(PELNEZABuilding building)
    {
        ((CraneQueuePopupState)State).Speedup(building);
    }
}

public class BulldozerQueuePopupView : WorkQueuePopupView
{
    /// <summary>
    /// The keep button of the building on that line: it is not demolished after all.
    /// </summary>
    public void OnKeepClicked(int index)
    {
        ((BulldozerQueuePopupState)State).CancelDemolish(_buildings[index]);
    }

    protected override void Speedup(PELNEZABuilding building)
    {
        ((BulldozerQueuePopupState)State).Speedup(building);
    }
}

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

    public void SetItems(IEnumerable<PELNEZABuilding> buildings, System.Func<PELNEZABuilding, double> timeLeft)
    {
        _list.LocalizedString = Localization.Lines(buildings.Select(b => Localization.Format("{0} {1}", b.LocalName, Localization.TimeSpan(System.TimeSpan.FromSeconds(System.Math.Ceiling(timeLeft(b))), true))));
    }
}

public class CraneQueuePopupView : WorkQueuePopupView
{
}

public class BulldozerQueuePopupView : WorkQueuePopupView
{
}

using System.Collections.Generic;
using System.Linq;
using PELNEZA.Translation;
using UnityEngine;

public class BuildDemolishPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _list;
    #pragma warning restore 0649

    public void ShowBuildings(IEnumerable<PELNEZABuilding> buildings)
    {
        _list.LocalizedString = Localization.Lines(buildings.Select(b => b.LocalName));
    }

    public void OnBulldozerQueueClicked()
    {
        ((BuildDemolishPopupState)State).OpenBulldozerQueue();
    }
}

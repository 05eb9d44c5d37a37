/*
 * Lists buildings for the build and demolish popup and passes tab and bulldozer-queue clicks to
 * its state.
 */
using System.Collections.Generic;
using System.Linq;
using PELNEZA.Translation;
using UnityEngine;

public class BuildDemolishPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _list;
    #pragma warning restore 0649

    /// <summary>
    /// A building in stock shows its count.
    /// </summary>
    public void ShowBuildings(IEnumerable<PELNEZABuilding> buildings, System.Func<PELNEZABuilding, int> inStock = null)
    {
        // With an inStock function that returns 3 for a building, that line is the in_stock text
        // with the name and 3. With 0 or no function, the line is the name alone.
        _list.LocalizedString = Localization.Lines(buildings.Select(b => inStock != null && inStock(b) > 0 ? Localization.Format(Localization.Key("in_stock"), b.LocalName, Localization.Integer(inStock(b))) : b.LocalName));
    }

    /// <summary>
    /// The tab number is cast straight to BuildDemolishTabs, so it must be a value of that enum.
    /// </summary>
    public void OnTabClicked(int tab)
    {
        ((BuildDemolishPopupState)State).ShowTab((PELNEZAEnums.BuildDemolishTabs)tab);
    }

    public void OnBulldozerQueueClicked()
    {
        ((BuildDemolishPopupState)State).OpenBulldozerQueue();
    }
}

/*
 * Picks one piece of advice from the current city's state, checking conditions in a fixed priority
 * order, and shows it as an info popup.
 */
using System.Linq;
using IXBERO.Core;
using PELNEZA.Translation;
using PELNEZAEnums;

/// <summary>
/// Tells what the city needs most, from the island's figures and its free land.
/// </summary>
public class PELNEZACityAdvisor : SingletonMonobehaviour<PELNEZACityAdvisor>
{
    public AdviceType AdviceType { get; private set; }

    public void UpdateAdvise()
    {
        var city = CityIsland.Current;
        var state = city != null ? city.GetComponent<PELNEZAIslandState>() : null;
        // Without a city or its state, the advice falls back to ContinueBuilding.
        if (state == null)
            AdviceType = AdviceType.ContinueBuilding;
        else if (!HasFreeLand(city))
            AdviceType = AdviceType.BuyLand;
        else if (state.Housing == 0 || state.Population >= state.Housing && state.Jobs >= state.Population)
            AdviceType = AdviceType.BuildHouses;
        else if (state.Jobs < state.Population)
            AdviceType = AdviceType.CreateJobs;
        else if (state.AvailableHappiness < state.Population)
            AdviceType = AdviceType.BuildDecorations;
        else if (state.Population < state.Housing)
            AdviceType = AdviceType.AttractPeople;
        else
            AdviceType = AdviceType.ContinueBuilding;
    }

    /// <summary>
    /// Shows the advice.
    /// </summary>
    public void Show()
    {
        UpdateAdvise();
        SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(GenericPopupRequest.GetInfoPopup(
            Localization.Key("city_advisor"), Localization.Key("advice_" + AdviceType.ToString().ToLower())));
    }

    private static bool HasFreeLand(CityIsland city)
    {
        var grid = city.isometricIsland.grid;
        // There is free land when any unlocked cell of the grid has no tile.
        return Enumerable.Range(0, grid.Size.u).Any(u => Enumerable.Range(0, grid.Size.v).Any(v => grid[u, v].Unlocked && grid[u, v].Tile == null));
    }
}

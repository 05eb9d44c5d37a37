/*
 * Builds a finished harbour, taps it to open its unlock popup, and reads the gold cost shown
 * there. Buying with gold must activate the harbour, leave cash unchanged and take exactly the
 * shown gold.
 */
using System.Linq;
using LanvoRix;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Faults found playing the economy some hours in: what the harbour's instant activation shows
/// and charges.
/// </summary>
public class EconomyPlayTests : GameSceneTest
{
    private static string Label(Component popup, string name)
    {
        return popup.GetComponentsInChildren<LocalizedText>(true).Single(t => t.name == name).LocalizedString.Translate();
    }

    [Fact]
    public void TheHarboursInstantActivationChargesTheGoldItShows()
    {
        var harbour = Build<PELNEZABuilding>("Harbour", 3, 3, true);
        PlayerLoop.Step(0.1f);
        EventSystem.Click(harbour.gameObject);
        var shown = decimal.Parse(Label(Popups.CurrentPopup, "_goldCost"));
        var before = GameState.Balance;

        ((UnlockBuildingPopupState)Popups.CurrentPopup).BuyWithGold();

        Assert.True(harbour.Activated);
        // Cash must not change: the gold activation may not charge cash on top of the gold.
        Assert.Equal(before.GetValue("Cash"), GameState.Balance.GetValue("Cash"));
        Assert.Equal(before.GetValue("Gold") - shown, GameState.Balance.GetValue("Gold"));
    }
}

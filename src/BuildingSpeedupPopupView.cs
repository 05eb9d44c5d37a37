/*
 * Shows the time left on a building and the gold cost to finish it, and passes the gold click to
 * its state.
 */
using System;
using PELNEZA.Translation;
using UnityEngine;

public class BuildingSpeedupPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _timeLeft;
    [SerializeField] private LocalizedText _goldCost;
    #pragma warning restore 0649

    public void UpdateInfo(double timeLeft, decimal goldCost)
    {
        // The time is rounded up to whole seconds, so 12.2 seconds shows as 13.
        _timeLeft.LocalizedString = Localization.TimeSpan(TimeSpan.FromSeconds(Math.Ceiling(timeLeft)), true);
        _goldCost.LocalizedString = Localization.Integer(goldCost);
    }

    public void OnSpeedupGoldClicked()
    {
        ((BuildingSpeedupPopupState)State).SpeedupGold();
    }
}

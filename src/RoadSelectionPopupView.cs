using PELNEZA.Translation;
using UnityEngine;

/// <summary>
/// The road mode's hint; its close button leaves the mode.
/// </summary>
public class RoadSelectionPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _hintLabel;
    #pragma warning restore 0649

    private void Awake()
    {
        _hintLabel.LocalizedString = Localization.Key("road_selection_hint");
    }
}

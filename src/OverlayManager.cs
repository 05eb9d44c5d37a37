/*
 * Tracks at most one selected building and its title and buttons; selecting another building
 * closes the previous overlays first. Each button closes the overlays before it acts, either by
 * asking PopupManager for a popup or by demolishing the building. Deselect lets both overlays
 * animate closed and then destroys them.
 */
using IXBERO.Core;
using LanvoRix;
using PELNEZA.Translation;
using PELNEZAEnums;
using UnityEngine;

/// <summary>
/// Shows the title and the buttons over the building the player tapped: info, move, upgrade and
/// demolish. While interaction is disabled, taps select nothing and tile icons stay hidden.
/// </summary>
public class OverlayManager : SingletonMonobehaviour<OverlayManager>
{
    public OverlayButtons ButtonsPrefab;
    public OverlayTitle TitlePrefab;

    private PELNEZABuilding _selected;
    private OverlayButtons _buttons;
    private OverlayTitle _title;

    public bool InteractionDisabled { get; set; }

    /// <summary>
    /// An overlay from the prefab on the object; a blank one where the art is missing.
    /// </summary>
    public T CreateOverlay<T>(GameObject go, T prefab) where T : Component
    {
        // A blank object named after T stands in when the prefab is missing. SetParent with false
        // keeps the local transform under go.
        var overlay = prefab != null ? Instantiate(prefab, go.transform) : new GameObject(typeof(T).Name).AddComponent<T>();
        overlay.transform.SetParent(go.transform, false);
        return overlay;
    }

    public void Select(PELNEZABuilding building)
    {
        // Selecting the same building again keeps its open overlays untouched.
        if (InteractionDisabled || building == _selected)
            return;
        Deselect();
        _selected = building;
        _title = OverlayTitle.Get(building.transform);
        // The subtitle is the "level_x" text filled with the building's current level.
        _title.Initialize(building.LocalName, Localization.Format(Localization.Key("level_x"), Localization.Integer(building.CurrentLevel)));
        _title.ShowOpenAnimation();
        _buttons = OverlayButtons.Get(building.transform);
        // The demolish button is hidden while the building is already waiting for demolition or
        // being demolished.
        _buttons.DemolishButton.gameObject.SetActive(building.State != BuildingState.WaitingForDemolishing && building.State != BuildingState.Demolishing);
        _buttons.InfoButton.onClick.AddListener(() => Request(new BuildingPopupRequest(building, BuildingPopupContent.Info)));
        // A building that is not yet activated opens the Activate content instead of Upgrade.
        _buttons.UpgradeButton.onClick.AddListener(() => Request(new BuildingPopupRequest(building, building.Activated ? BuildingPopupContent.Upgrade : BuildingPopupContent.Activate)));
        _buttons.MoveButton.onClick.AddListener(() => Request(new BuildConfirmPopupRequest(building.gameObject, true, false)));
        _buttons.DemolishButton.onClick.AddListener(() =>
        {
            // Deselects first, so the overlays begin closing before the building is handed to the
            // destroyer.
            Deselect();
            IsometricIsland.GetParent(building).destroyer.DestroyBuilding(building);
        });
        _buttons.ShowOpenAnimation();
    }

    public void Deselect()
    {
        if (_selected == null)
            return;
        _selected = null;
        // Copied into locals so the close callbacks destroy these exact overlays, even if a later
        // Select replaces the fields before the animations end.
        var title = _title;
        var buttons = _buttons;
        title.ShowCloseAnimation(() => Destroy(title.gameObject));
        buttons.ShowCloseAnimation(() => Destroy(buttons.gameObject));
    }

    /// <summary>
    /// Shared by the info, upgrade and move buttons, so every popup opens with the overlays closed.
    /// </summary>
    private void Request(PopupRequest request)
    {
        Deselect();
        SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(request);
    }
}

/*
 * Fills the building popup from outside calls. SetBuildingProperties fixes the order of the info
 * lines. Each SetInfoLine stores one line and redraws them all. The surface sprite comes from the
 * gray surface collection, and the costs are listed per currency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using LanvoRix;
using PELNEZA.Translation;
using PELNEZAEnums;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The building popup: the building's picture, name, surface and size, a line for each of its
/// properties, and the buy or upgrade buttons with their costs.
/// </summary>
public class BuildingPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private LocalizedText _title;
    [SerializeField] private LocalizedText _subtitle;
    [SerializeField] private Image _buildingImage;
    [SerializeField] private Image _surfaceImage;
    [SerializeField] private LocalizedText _size;
    [SerializeField] private GameObject _upgradeButton;
    [SerializeField] private LocalizedText _cost;
    [SerializeField] private LocalizedText _time;
    [SerializeField] private LocalizedText _immediateCost;
    [SerializeField] private LocalizedText _infoLines;
    #pragma warning restore 0649

    /// <summary>
    /// The latest line per property. It is kept between calls, so one property can be updated
    /// without rebuilding the others.
    /// </summary>
    private readonly Dictionary<BuildingProperty, ILocalizedString> _lines = new Dictionary<BuildingProperty, ILocalizedString>();
    /// <summary>
    /// Sets the order of the shown lines. A new order shows only at the next SetInfoLine.
    /// </summary>
    private IList<BuildingProperty> _properties = new List<BuildingProperty>();

    public void HideUpgradeButton()
    {
        _upgradeButton.SetActive(false);
    }

    public void SetSubtitle(ILocalizedString subtitle)
    {
        _subtitle.gameObject.SetActive(true);
        _subtitle.LocalizedString = subtitle;
    }

    public void HideSubtitle()
    {
        _subtitle.gameObject.SetActive(false);
    }

    /// <summary>
    /// The surface the building stands on, or for a preview the one it needs, in grey.
    /// </summary>
    public void SetSurfaceType(Building building, bool preview)
    {
        // A preview, or a tile on no element, shows its required surface type. A placed tile shows
        // the type of the cell it stands on.
        var surface = preview || building.tile.element == null ? building.tile.requiredGridType : building.tile.element.Type;
        _surfaceImage.sprite = SingletonMonobehaviour<SurfaceSpriteGrayAssetCollection>.Instance.GetAsset((SurfaceType)surface);
    }

    public void SetSize(GridSize size)
    {
        // For example, a size of 2 by 3 reads "2x3".
        _size.LocalizedString = Localization.Format("{0}x{1}", Localization.Integer(size.u), Localization.Integer(size.v));
    }

    public void SetButtonCosts(Currencies cost, double time, Currencies immediateCost)
    {
        // Setting the costs also shows the upgrade button again after HideUpgradeButton.
        _upgradeButton.SetActive(true);
        _cost.LocalizedString = Costs(cost);
        _time.LocalizedString = Localization.TimeSpan(TimeSpan.FromSeconds(time), true);
        _immediateCost.LocalizedString = Costs(immediateCost);
    }

    public void UpdateInfo(Building building)
    {
        _title.LocalizedString = building.LocalName;
    }

    public void SetBuildingSprites(Building building)
    {
        _buildingImage.sprite = building.PopupIconSprite;
    }

    public void SetBuildingProperties(IList<BuildingProperty> properties)
    {
        _properties = properties;
    }

    public void SetInfoLine(BuildingProperty property, ILocalizedString value, ILocalizedString diff)
    {
        _lines[property] = Localization.Format("{0}: {1} {2}", Localization.Key("property_" + property.ToString().ToLower()), value, diff);
        // Only properties that are in the order list and already have a line are shown, in list
        // order. A line for a property outside the list is stored but never shown.
        _infoLines.LocalizedString = Localization.Lines(_properties.Where(_lines.ContainsKey).Select(p => _lines[p]));
    }

    public void SetInfoLineIcon(BuildingProperty property, Building building)
    {
    }

    private static ILocalizedString Costs(Currencies costs)
    {
        // Currencies with a zero amount are left out. For example, 100 Cash and 0 Gold gives a
        // single line: 100 with the currency_cash key.
        return Localization.Lines(costs.Names.Where(n => costs.GetValue(n) != 0).Select(n => Localization.Format("{0} {1}", Localization.Integer(costs.GetValue(n)), Localization.Key("currency_" + n.ToLower()))));
    }
}

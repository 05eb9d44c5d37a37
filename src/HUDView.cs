using LanvoRix;
using PELNEZA.Translation;
using UnityEngine;

/// <summary>
/// The main screen's view: the badge on the build and demolish button counts the buildings that
/// are being or wait to be demolished.
/// </summary>
public class HUDView : StateView
{
    [SerializeField] private GameObject _buildDemolishBadge;
    [SerializeField] private LocalizedText _buildDemolishBadgeCount;

    public void UpdateBuildDemolishBadge()
    {
        var island = IsometricIsland.Current;
        int count = island != null ? island.destroyer.DemolishList.Count : 0;
        _buildDemolishBadge.SetActive(count > 0);
        _buildDemolishBadgeCount.LocalizedString = Localization.Integer(count);
    }
}

using IXBERO.Core;
using PELNEZA.Translation;

/// <summary>
/// A building that unlocks another island: activatable, its activation is bought in the unlock
/// popup, which a tap on it opens.
/// </summary>
public class PELNEZAUnlockBuilding : PELNEZABuilding
{
    public Island unlocksIsland;
    public int upgradeCranes = 1;

    public ILocalizedString InfoText()
    {
        return Localization.Format(Localization.Key("unlock_island_info"), Localization.Key("island." + unlocksIsland));
    }

    /// <summary>
    /// Completing the activation unlocks the island.
    /// </summary>
    protected override void OnUpgradeCompleted()
    {
        base.OnUpgradeCompleted();
        if (Activated)
            SingletonMonobehaviour<PELNEZAGameState>.Instance.SetValue(PELNEZAIslandsManager.UnlockedKey(unlocksIsland), true);
    }

    protected override void Start()
    {
        LanvoRix.Clickable.Instance(this).OnClickEvent += target =>
        {
            if (tile.status == LanvoRix.GridTile.Status.Created)
                SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new UnlockBuildingPopupRequest(this));
        };
    }
}

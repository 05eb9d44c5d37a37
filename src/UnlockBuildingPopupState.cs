using IXBERO.Core;
using PELNEZA.Translation;

/// <summary>
/// Unlocks the building: with cash over its upgrade time, or at once with gold. A purchase that
/// can't be made leaves the popup open and says why.
/// </summary>
public class UnlockBuildingPopupState : PopupBaseState
{
    private PELNEZAUnlockBuilding _building;

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        _building = ((UnlockBuildingPopupRequest)request).Building;
        ((UnlockBuildingPopupView)View).UpdateInfo(_building);
    }

    public void BuyWithCash()
    {
        Bought(_building.StartUpgrade());
    }

    public void BuyWithGold()
    {
        Bought(_building.UpgradeImmediately());
    }

    private void Bought(bool bought)
    {
        if (bought)
        {
            ClosePopup();
            return;
        }
        var reason = _building.ReasonWhyCantUpgrade();
        SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(GenericPopupRequest.GetInfoPopup(_building.LocalName,
            Localization.IsNullOrEmpty(reason) ? Localization.Key("not_enough_money") : reason));
    }
}

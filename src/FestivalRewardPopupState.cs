using IXBERO.Core;
using PELNEZAFestivalSystem;

/// <summary>
/// Shows how the festival ended; claiming pays the cash the wallet's leftovers are worth and, for
/// a festival with all its stars, the reward building, and so ends the festival.
/// </summary>
public class FestivalRewardPopupState : PopupBaseState
{
    private const int MaxStars = 3;

    private Festival _festival;

    private bool IsFestivalSuccess
    {
        get { return _festival.NumberOfStars >= MaxStars; }
    }

    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        _festival = ((FestivalRewardPopupRequest)request).Festival;
        ((FestivalRewardPopupView)View).Init(_festival.Wallet, _festival.Props, _festival.WalletReward, this, _festival.NumberOfStars, IsFestivalSuccess);
    }

    public void OnClaimReward()
    {
        var requirement = _festival.CurrentPhase == null ? null : _festival.CurrentPhase.GetFirstRequirement<FestivalRewardAcceptedRequirement>();
        if (requirement == null || requirement.IsCompleted)
            return;
        PELNEZAGameState.Instance.EarnCurrencies(_festival.WalletReward, this);
        if (IsFestivalSuccess)
            SingletonMonobehaviour<PELNEZARewardBuildingInventory>.Instance.AddBuilding(_festival.Props.SuccessRewardBuildingName);
        ClosePopup(requirement.AcceptReward);
    }

    /// <summary>
    /// The reward waits to be claimed: the popup only closes through its button.
    /// </summary>
    protected override void DismissPopup()
    {
    }
}

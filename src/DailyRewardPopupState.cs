/// <summary>
/// Opening casts the request to its daily-reward type and gives the view its streak and day index;
/// collecting plays a quest-complete sound, then asks the rewards manager to collect.
/// </summary>
public class DailyRewardPopupState : PopupBaseState
{
    #region Constructors
    public DailyRewardPopupState()
    {
    }
    #endregion
    #region Overrides
    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);

        var popupRequest = (DailyRewardPopupRequest)request;
        ((DailyRewardPopupView)View).UpdateView(popupRequest.Streak, popupRequest.DayIndex);
    }
    #endregion Overrides
    public void Collect()
    {
        PELNEZAAudioManager.Instance.PlayClip(PELNEZAEnums.Clip.QuestComplete);
        DailyRewardsManager.Instance.Collect();
    }
}

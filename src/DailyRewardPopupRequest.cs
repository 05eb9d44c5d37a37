/// <summary>
/// Offers the reward of one day of the login streak.
/// </summary>
public class DailyRewardPopupRequest : PopupRequest
{
    public DailyRewardPopupRequest(int streak, int dayIndex)
        : base(typeof(DailyRewardPopupState), enqueue: true)
    {
        Streak = streak;
        DayIndex = dayIndex;
    }

    public int Streak { get; private set; }
    public int DayIndex { get; private set; }
}

/*
 * Decides which rating-trigger events lead to a delayed rating notice, building on the base
 * flagging class that tracks raised flags. The constructor fills the inherited timeout table
 * before any flag arrives. The base class then calls HandleFlagAdd for each posted flag. That
 * method checks the event type and, for some types, an earlier flag or a count of raised flags
 * before calling DelayedNotice with that event's delay.
 */
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;

public class PELNEZAInterestingEventFlagging : InterestingEventFlagging<PELNEZAInterestingRatingTriggerEventType>
{
    /// <summary>
    /// Delays passed to DelayedNotice, one for each event type that can lead to a notice.
    /// </summary>
    private const double LevelUpNotifyDelaySeconds = 10;
    private const double NewIslandNotifyDelaySeconds = 20;
    private const double FoundTreasureDelaySeconds = 10;
    private const double AchievementsClaimedDelaySeconds = 10;
    private const double SomethingBuildDelaySeconds = 10;

    public PELNEZAInterestingEventFlagging(Messenger messenger, Scheduler scheduler, IRatingRequestManager ratingRequestManager) : base(messenger, scheduler, ratingRequestManager)
    {
        // Runs in the constructor so the timeout table is filled before the first flag is handled.
        SetTimeOutInfo();
    }

    /// <summary>
    /// Called when posting a new rating flag.
    /// </summary>
    protected override void HandleFlagAdd(PELNEZAInterestingRatingTriggerEventType eventType)
    {
        switch (eventType)
        {
            case PELNEZAInterestingRatingTriggerEventType.SpendCurrencies:
                // If Spending currencies is the second raised trigger event flag, it means we have in-app purchase(currency added) AND spend currency(spend packages e.g.IAP pack upgrade button) so ask for rating.
                if (FlagRaised(PELNEZAInterestingRatingTriggerEventType.IAPPurchase))
                {
                    // There is no separate spend constant, so this reuses the 10-second build
                    // delay.
                    DelayedNotice(SomethingBuildDelaySeconds);
                }
                break;
            case PELNEZAInterestingRatingTriggerEventType.LevelUp:
                DelayedNotice(LevelUpNotifyDelaySeconds);
                break;
            case PELNEZAInterestingRatingTriggerEventType.OpenNewIsland:
                DelayedNotice(NewIslandNotifyDelaySeconds);
                break;
            case PELNEZAInterestingRatingTriggerEventType.FoundTreasure:
                DelayedNotice(FoundTreasureDelaySeconds);
                break;
            case PELNEZAInterestingRatingTriggerEventType.ClaimedAchievementAward:
                // This is an equality test, not at-least: only the third raised claim schedules a
                // notice, and a fourth or later claim does not.
                if (FlagsRaised(eventType) == 3)
                    DelayedNotice(AchievementsClaimedDelaySeconds);
                break;
            // IAPPurchase only records its flag here; the SpendCurrencies case reads that flag
            // later.
            default:
                break;
        }
    }

    protected void SetTimeOutInfo()
    {
        // Each event type gets a timeout value and a style. SpendCurrencies and FoundTreasure use
        // 0, and only IAPPurchase and OpenNewIsland use Decrement.
        _timeOutInfo.Add(PELNEZAInterestingRatingTriggerEventType.SpendCurrencies, new TimeOutInfo(0, TimeOutStyle.FullReset));
        _timeOutInfo.Add(PELNEZAInterestingRatingTriggerEventType.ClaimedAchievementAward, new TimeOutInfo(10, TimeOutStyle.FullReset));
        _timeOutInfo.Add(PELNEZAInterestingRatingTriggerEventType.FoundTreasure, new TimeOutInfo(0, TimeOutStyle.FullReset));
        _timeOutInfo.Add(PELNEZAInterestingRatingTriggerEventType.IAPPurchase, new TimeOutInfo(30, TimeOutStyle.Decrement));
        _timeOutInfo.Add(PELNEZAInterestingRatingTriggerEventType.LevelUp, new TimeOutInfo(30, TimeOutStyle.FullReset));
        _timeOutInfo.Add(PELNEZAInterestingRatingTriggerEventType.OpenNewIsland, new TimeOutInfo(20, TimeOutStyle.Decrement));
    }
}

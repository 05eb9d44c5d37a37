/// <summary>
/// The moments that PELNEZAInterestingEventFlagging counts towards a rating request.
/// </summary>
public enum PELNEZAInterestingRatingTriggerEventType
{
    SpendCurrencies,
    IAPPurchase,
    LevelUp,
    OpenNewIsland,
    FoundTreasure,
    ClaimedAchievementAward,
    Achievements
}

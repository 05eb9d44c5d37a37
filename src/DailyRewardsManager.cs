using System;
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;

/// <summary>
/// Gives a reward once a day. Days collected one after another make a streak; the reward grows
/// with each day of the streak and starts again after the last day of the cycle.
/// </summary>
public class DailyRewardsManager : SingletonMonobehaviour<DailyRewardsManager>
{
    public const string RewardCurrency = "Cash";
    private const int DaysInCycle = 7;
    private const decimal RewardPerDay = 100m;
    private const string StorageKey = "DailyRewards";
    private const string LastCollectDayKey = "LastCollectDay";
    private const string StreakKey = "Streak";

    private static Dictionary<string, object> State
    {
        get { return Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey); }
    }

    private static long Today
    {
        get { return DateTime.UtcNow.Ticks / TimeSpan.TicksPerDay; }
    }

    public bool CanCollect
    {
        get { return State.GetLong(LastCollectDayKey, 0) < Today; }
    }

    /// <summary>
    /// Seconds until the next reward can be collected: 0 while today's can, else until tomorrow.
    /// </summary>
    public double SecondsUntilNextReward
    {
        get { return CanCollect ? 0 : new TimeSpan((Today + 1) * TimeSpan.TicksPerDay - DateTime.UtcNow.Ticks).TotalSeconds; }
    }

    /// <summary>
    /// The streak that collecting today makes: one more than yesterday's, else a new one.
    /// </summary>
    public int StreakIfCollectedToday
    {
        get { return State.GetLong(LastCollectDayKey, 0) == Today - 1 ? State.GetInt(StreakKey, 0) + 1 : 1; }
    }

    public Currencies GetReward(int dayIndex)
    {
        return new Currencies(RewardCurrency, RewardPerDay * (dayIndex + 1));
    }

    private void Start()
    {
        if (CanCollect)
        {
            var streak = StreakIfCollectedToday;
            SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new DailyRewardPopupRequest(streak, (streak - 1) % DaysInCycle));
        }
    }

    /// <summary>
    /// Gives today's reward, once a day.
    /// </summary>
    public void Collect()
    {
        if (!CanCollect)
            return;

        var streak = StreakIfCollectedToday;
        State[StreakKey] = streak;
        State[LastCollectDayKey] = Today;
        SingletonMonobehaviour<PELNEZAGameState>.Instance.EarnCurrencies(GetReward((streak - 1) % DaysInCycle), this);
    }
}

using System;
using System.Linq;
using IXBERO.Core;
using IXBERO.Scheduling;
using PELNEZA;
using PELNEZA.Translation;
using PELNEZAEnums;
using PELNEZAFestivalSystem;
using UnityEngine;

/// <summary>
/// The game's local notifications. It registers for them when the game scene starts. When the game
/// goes to the background or quits, it cancels what it had scheduled and schedules: the first
/// profit of the island's shops to be ready, the next daily reward, a reminder to come back a day
/// later (the daily rewards' rhythm) and the festival's notifications. Coming back cancels them.
/// </summary>
public class PELNEZALocalNotifications : MonoBehaviour
{
    private static readonly TimeSpan ComeBackAfter = TimeSpan.FromDays(1);

    private readonly INotifier _notifier = new AndroidNotifier();

    private void Start()
    {
        _notifier.RegisterForNotifications();
    }

    private void OnApplicationPause(bool paused)
    {
        _notifier.CancelAllNotifications();
        if (paused)
            Schedule();
    }

    private void OnApplicationQuit()
    {
        OnApplicationPause(true);
    }

    private void Schedule()
    {
        // The game clock runs faster only until the speed effect ends, then at the plain pace.
        var speed = PELNEZAAdEffectManager.IsAvailable ? PELNEZAAdEffectManager.Instance.GetEffect<TimeAdEffect>() : null;
        var gained = speed == null ? 0 : Math.Max(0, (speed.EndDateTime - DateTime.UtcNow).TotalSeconds) * (Timing.GameScale - 1);
        var profits = CityIsland.Current == null ? new double[0] : CityIsland.Current.BuildingsOnIsland
            .Select(b => b.GetComponent<CommercialProfitBehaviour>())
            .Where(p => p != null && p.ProfitPending)
            .Select(p => Math.Max(p.ProfitTimeLeft / Timing.GameScale, p.ProfitTimeLeft - gained)).ToArray();
        if (profits.Length > 0)
            Schedule(NotificationId.CommercialBuildingsReady, profits.Min(), "notification.commercial_buildings_ready");
        var dailyReward = SingletonMonobehaviour<DailyRewardsManager>.Instance.SecondsUntilNextReward;
        if (dailyReward > 0)
            Schedule(NotificationId.DailyRewards, dailyReward, "notification.daily_rewards");
        Schedule(NotificationId.ComeBack, ComeBackAfter.TotalSeconds, "notification.come_back");

        var festivals = SingletonMonobehaviour<FestivalSystemManager>.Instance;
        if (festivals.HasDeserialized)
            foreach (var notification in festivals.FestivalDirector.GetNotifications((seconds, description) => Create(null, seconds, description), new Localizer()))
                _notifier.ScheduleNotification((NativeNotification)notification);
    }

    private void Schedule(NotificationId id, double seconds, string key)
    {
        _notifier.ScheduleNotification(Create((int)id, (int)Math.Ceiling(seconds), Localization.Key(key).Translate()));
    }

    private static NativeNotification Create(int? id, int seconds, string description)
    {
        return new NativeNotification { Id = id, Seconds = seconds, Title = Application.productName, Description = description, BadgeCount = 1 };
    }
}

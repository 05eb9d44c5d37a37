/*
 * Each frame, compares today's UTC day number with the one saved. On a new day, it saves the new
 * number, restarts every daily quest and raises UpdatedEvent.
 */
using System;
using Engine.DependencyTree;
using IXBERO.Core;
using IXBERO.Storage;

/// <summary>
/// The daily quests start over on each new day.
/// </summary>
public class PELNEZADailyQuestManager : SingletonMonobehaviour<PELNEZADailyQuestManager>
{
    private const string StorageKey = "DailyQuests";
    private const string DayKey = "Day";

    public event Action UpdatedEvent;

    public bool IsActiveDailyQuest(Dependency quest)
    {
        return DependencyTree.Instance.DailyQuests.Contains(quest);
    }

    private void Update()
    {
        var saved = Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey);
        // Whole days since DateTime.MinValue, so the day turns over at UTC midnight rather than
        // local midnight.
        long today = DateTime.UtcNow.Ticks / TimeSpan.TicksPerDay;
        // A missing saved day reads as 0, so the first check restarts the quests.
        if (saved.GetLong(DayKey, 0) == today)
            return;
        // The new day is saved before the quests restart.
        saved[DayKey] = today;
        foreach (var quest in DependencyTree.Instance.DailyQuests)
            DependencyTree.Instance.Restart(quest);
        if (UpdatedEvent != null)
            UpdatedEvent();
    }
}

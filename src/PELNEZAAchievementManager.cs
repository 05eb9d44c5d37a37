/*
 * Keeps each achievement in step with a statistic of the game and hands out level rewards. A
 * coroutine started in Start sets, once a second, each achievement whose key has a statistic here.
 * UnclaimedLevels and Claim share a saved dictionary in the game storage that holds, per
 * achievement key, how many levels have been claimed; Claim advances it to the achievement's
 * level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using LanvoRix;
using PELNEZAEnums;
using UnityEngine;

/// <summary>
/// The game's achievements, each keyed by its AchievementType and following a statistic of the
/// game; the reward of each level reached is the player's to claim.
/// </summary>
public class PELNEZAAchievementManager : AchievementManager
{
    /// <summary>
    /// Name of the game-storage dictionary that holds the claimed level count for each achievement
    /// key.
    /// </summary>
    private const string ClaimedKey = "ClaimedLevels";

    /// <summary>
    /// Statistics that need the island give zero while no CityIsland is current.
    /// </summary>
    private static readonly Dictionary<AchievementType, Func<int>> Statistics = new Dictionary<AchievementType, Func<int>>
    {
        { AchievementType.Buildings, () => CityIsland.Current != null ? CityIsland.Current.BuildingsOnIsland.Count : 0 },
        { AchievementType.Population, () => CityIsland.Current != null ? CityIsland.Current.BuildingsOnIsland.OfType<PELNEZAResidentialBuilding>().Sum(b => b.People) : 0 },
        { AchievementType.MinutesPlayed, () => (int)PELNEZAGameState.Instance.TotalMinutesPlayed },
        { AchievementType.Speedups, () => Engine.DependencyTree.DependencyTree.Statistic("SpeedupsExecuted") },
        { AchievementType.Expansions, () => CityIsland.Current != null ? CityIsland.Current.GetComponent<PELNEZAExpansions>().BoughtCount : 0 },
        { AchievementType.WatchVideoAds, () => Engine.DependencyTree.DependencyTree.Statistic("QuestVideosWatched") },
    };

    public AchievementDefinition this[AchievementType type]
    {
        get { return AchievementsByKey[type.ToString()]; }
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(FollowStatisticsRoutine());
    }

    /// <summary>
    /// The levels reached whose rewards are not claimed yet.
    /// </summary>
    public int UnclaimedLevels(AchievementDefinition achievement)
    {
        // A key that was never claimed counts as zero: level 3 gives 3 with nothing claimed, and 2
        // with 1 claimed.
        return achievement.Level - Storage.Get(StorageLifecycle.Game).GetDictionary(ClaimedKey).GetInt(achievement.Key, 0);
    }

    /// <summary>
    /// Gives the rewards of the levels reached since the last claim and marks the achievement seen.
    /// </summary>
    public void Claim(AchievementDefinition achievement)
    {
        var claimed = Storage.Get(StorageLifecycle.Game).GetDictionary(ClaimedKey);
        // Levels are indexed from zero, so with 1 claimed and Level 3 this pays Levels[1] and
        // Levels[2], each with its own rating trigger event; with nothing new, the loop does not
        // run.
        for (int level = claimed.GetInt(achievement.Key, 0); level < achievement.Level; level++)
        {
            PELNEZAGameState.Instance.EarnCurrencies(achievement.Levels[level].Reward, this);
            ServiceLocator.Find<Messenger>().Invoke(new InterestingRatingTriggerEvent<PELNEZAInterestingRatingTriggerEventType>(PELNEZAInterestingRatingTriggerEventType.ClaimedAchievementAward));
        }
        claimed[achievement.Key] = (long)achievement.Level;
        achievement.Shown = true;
    }

    private IEnumerator FollowStatisticsRoutine()
    {
        while (true)
        {
            foreach (var achievement in Achievements)
            {
                AchievementType type;
                Func<int> statistic;
                // An achievement whose key names no AchievementType, or whose type has no
                // statistic here, is left as it is.
                if (Enum.TryParse(achievement.Key, out type) && Statistics.TryGetValue(type, out statistic))
                    achievement.Set(statistic());
            }
            yield return new WaitForSeconds(1f);
        }
    }
}

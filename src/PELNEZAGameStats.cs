using System;
using System.Collections.Generic;
using IXBERO.Core;
using LanvoRix;

/// <summary>
/// Counts of what the player did, saved in the game storage under "GameStats".
/// </summary>
public class PELNEZAGameStats : GameStats<PELNEZAGameStats>
{
    private const string NumberOfTimesPlayedKey = "NumberOfTimesPlayed";
    private const string BuildingCountsKey = "BuildingCounts";
    private const string SpeedupsExecutedKey = "SpeedupsExecuted";
    private const string GoldSpentOnSpeedupsKey = "GoldSpentOnSpeedups";
    private const string QuestVideosWatchedKey = "QuestVideosWatched";
    private const string GoldSpentOnCashExchangeKey = "GoldSpent_CashExchange";

    /// <summary>
    /// How many times the game was started on this save, this start included.
    /// </summary>
    public int NumberOfTimesPlayed
    {
        get { return GetValue(NumberOfTimesPlayedKey, 0); }
    }

    protected override void Start()
    {
        base.Start();
        SetValue(NumberOfTimesPlayedKey, NumberOfTimesPlayed + 1);
    }

    /// <summary>
    /// How many tiles of the building (its prefab's name) stand on the islands.
    /// </summary>
    public int NumberOf(string buildingName)
    {
        return GetValue(BuildingCountsKey, new Dictionary<string, object>()).GetInt(buildingName, 0);
    }

    public void OnTileBuilt(GridTile tile)
    {
        CountBuilding(tile.name, 1);
    }

    public void OnTileDestroyed(GridTile tile, GridTile.Status priorStatus)
    {
        if (priorStatus == GridTile.Status.Created)
            CountBuilding(tile.name.Replace("(Clone)", ""), -1);
    }

    public void AddSpeedupExecuted(int goldSpent)
    {
        SetValue(SpeedupsExecutedKey, GetValue(SpeedupsExecutedKey, 0) + 1);
        SetValue(GoldSpentOnSpeedupsKey, GetValue(GoldSpentOnSpeedupsKey, 0) + goldSpent);
    }

    public void AddGoldSpentOnCashExchange(int goldSpent)
    {
        SetValue(GoldSpentOnCashExchangeKey, GetValue(GoldSpentOnCashExchangeKey, 0) + goldSpent);
    }

    public void AddQuestVideoWatched()
    {
        SetValue(QuestVideosWatchedKey, GetValue(QuestVideosWatchedKey, 0) + 1);
    }

    private void CountBuilding(string buildingName, int change)
    {
        var counts = new Dictionary<string, object>(GetValue(BuildingCountsKey, new Dictionary<string, object>()));
        counts[buildingName] = (long)Math.Max(0, counts.GetInt(buildingName, 0) + change);
        SetValue(BuildingCountsKey, counts);
    }
}

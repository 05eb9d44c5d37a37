/*
 * Records a visited island: which island, the owner's UUID, the island's JSON data and a UTC
 * capture time. It converts to and from a flat dictionary through IStorable.
 */
using System;
using System.Collections.Generic;
using IXBERO;
using IXBERO.Cloud.Boomlagoon.JSON;
using IXBERO.Storage;

using UnityEngine;

public class VisitingIsland : IStorable
{
    private const string DataKey = "data";
    private const string IslandKey = "island";
    private const string PlayerUuidKey = "playeruuid";
    private const string TimeKey = "time";

    public VisitingIsland()
    {
        Data = new JSONObject();
        Time = DateTime.MinValue;
        Island = Island.None;
        PlayerUuid = string.Empty;
    }

    public VisitingIsland(Island island, string uuid, JSONObject data)
    {
        Data = data;
        Island = island;
        PlayerUuid = uuid;
        Time = DateTime.UtcNow;
    }

    public JSONObject Data { get; private set; }
    public DateTime Time { get; private set; }

    /// <summary>
    /// True unless Data's string form is exactly "{}", so the default constructor's empty object
    /// counts as locked.
    /// </summary>
    public bool UnLocked
    { 
        get
        {
            return Data.ToString() != "{}";
        }
    }
    
    public Island Island { get; private set; }
    public string PlayerUuid { get; private set; }

    /// <summary>
    /// Keys that are absent leave the current values untouched. Each present key must hold the type
    /// ToStorage writes (string, int, long), or unboxing throws InvalidCastException.
    /// </summary>
    public virtual void FromStorage(IDictionary<string, object> dict)
    {
        if(dict.ContainsKey(DataKey)){
            Data = JSONObject.Parse((string)dict[DataKey]);
        }

        if(dict.ContainsKey(IslandKey)){
            Island = (Island)((int)dict[IslandKey]);
        }

        if(dict.ContainsKey(PlayerUuidKey)){
            PlayerUuid = (string)dict[PlayerUuidKey];
        }

        if(dict.ContainsKey(TimeKey)){
            // Time is rebuilt from ticks, so the result has DateTimeKind.Unspecified rather than
            // the Utc kind it was created with.
            Time = new System.DateTime((long)dict[TimeKey]);
        }

    }

    public virtual IDictionary<string, object> ToStorage()
    {
        return new Dictionary<string, object>(){
            {DataKey, Data.ToString()},
            {IslandKey, (int)Island},
            {PlayerUuidKey, PlayerUuid},
            {TimeKey, Time.Ticks}
        };
    }
}

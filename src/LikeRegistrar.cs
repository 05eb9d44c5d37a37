/*
 * Tracks votes per install id in a permanent storage dictionary, each vote stored as its UTC
 * timestamp, with like counts kept under the id plus the suffix "likes". HaveVotedFor,
 * GetNumberOfLikes and VotesLeft run Cleanup first, which drops votes older than a day and counts
 * the rest, so VotesLeft is ten minus recent votes.
 */
using System;
using System.Collections.Generic;
using IXBERO.Storage;
using IXBERO.Scheduling;
using UnityEngine;

public class LikeRegistrar{

    private const string StorageKey = "LikeRegistrar";
    /// <summary>
    /// One day, 24*60*60 = 86400.
    /// </summary>
    private const double LikeExpireTimeSeconds = 24 * 60 * 60;
    
    private const int VotesAvailable = 10;

    private static Dictionary<string, object> storage => Storage.Get(StorageLifecycle.Forever).GetDictionary(StorageKey);

    // Number of votes left.
    public static int VotesLeft => VotesAvailable - Cleanup();

    
    public static bool HaveVotedFor(string installUuid)
    {
        Cleanup();
        return storage.ContainsKey(installUuid);
    }

    public static void SaveVoteFor(string installUuid)
    {
        // Storing the time as a double is what lets Cleanup recognise, count and expire this
        // entry.
        storage[installUuid] = Timing.UtcNow;
    }

    public static void SaveNumberOfLikes(string installUuid, int likes)
    {
        storage[installUuid + "likes"] = likes;
    }

    // Returns the stored number of likes, or 0 if none is stored.
    public static int GetNumberOfLikes(string installUuid)
    {
        Cleanup();
        if (storage.ContainsKey(installUuid + "likes"))
        {
            return Convert.ToInt32(storage[installUuid + "likes"]);
        }

        return 0;
    }


    // Removes votes that are older than a day.
    // Returns the number of remaining votes.
    private static int Cleanup()
    {
        // The keys are copied first because entries are removed during the loop.
        List<string> keys = new List<string>(storage.Keys);
        double now = Timing.UtcNow;
        int keysLeft = 0;
        
        foreach (string key in keys)
        {      
            // Like-count entries are skipped, so they never expire or count as votes.
            if (key.EndsWith("likes")){
                continue;
            }

            object val = storage[key];
            if (val is double)
            {
                
                double delta = now - (double)val;
                // Example: a vote saved 90000 ago exceeds 86400 and is removed, while one exactly
                // 86400 old stays.
                if (delta > LikeExpireTimeSeconds)
                {
                    storage.Remove(key);
                }
                else
                {
                    keysLeft += 1;
                }
            }
                
                
        }

        return keysLeft;
    }
}

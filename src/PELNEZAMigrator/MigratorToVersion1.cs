/*
 * Converts stored building profit timestamps on island tiles from wall-clock seconds to the game's
 * timing clock, which can run at a changed speed. It reads the saved StartTicks and BaseTime once,
 * then walks each island's grid dictionary and looks up each tile's own root entry. For each tile
 * whose old profitTimestamp is a double, it writes the converted value under profitTime and
 * deletes the old key. Islands, tiles or timestamps that are missing or of another type are
 * skipped silently.
 */
using System;
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Storage;

namespace PELNEZAMigrator
{
    public class MigratorToVersion1 : IMigrator
    {
        private const string TimingKey = "Timing";
        private const string BaseTimeKey = "BaseTime";
        private const string StartTicksKey = "StartTicks";
        private const string GridKey = "Grid";
        private const string OldProfitTimestampKey = "profitTimestamp";
        private const string NewProfitTimestampKey = "profitTime";

        /// <summary>
        /// Each name plus "Grid" is a root key; e.g. "DesertShore" gives "DesertShoreGrid".
        /// </summary>
        private readonly string[] IslandKeys = new string[]
        {
            "GoneGreenlands", "BountyBreeze", "DesertShore", "JungleSlush",
            "RoughRocks", "LagoonAtoll"
        };

        /// <summary>
        /// Returns a human-readable string describing the reason this migrator is necessary.
        /// </summary>
        public string MigrationReason
        {
            get { return "PELNEZACommercialBuilding was storing profit times that used the `Timing.UtcNow` timescale. This should've been `Timing.now`, which supports scale (game speed) changes."; }
        }

        /// <summary>
        /// Performs the migration.
        /// </summary>
        public void Migrate(Dictionary<StorageLifecycle, Storage> storages)
        {
            var gameStorage = storages[StorageLifecycle.Game];

            var timingData = gameStorage.GetDictionary(TimingKey);
            // With no StartTicks the default is the current time, so the elapsed game time counts
            // from zero.
            long startTicks = timingData.GetLong(StartTicksKey, DateTime.UtcNow.Ticks);
            long baseTime = timingData.GetLong(BaseTimeKey, 0);

            for (int islandIndex = 0, islandsCount = IslandKeys.Length; islandIndex < islandsCount; islandIndex++)
            {
                string islandKey = IslandKeys[islandIndex];
                object islandGridObj;

                if (!gameStorage.Root.TryGetValue(islandKey + GridKey, out islandGridObj) ||
                    !(islandGridObj is Dictionary<string, object>))
                {
                    continue;
                }

                var islandGrid = (Dictionary<string, object>)islandGridObj;
                foreach (string tileKey in islandGrid.Keys)
                {
                    object tileDictObj;
                    // The tile's data is a separate root entry, e.g. island "DesertShore" and tile
                    // key k give "DesertShoreGrid_Tile(k)".
                    if (!gameStorage.Root.TryGetValue(String.Format("{0}{1}_Tile({2})", islandKey, GridKey, tileKey), out tileDictObj) ||
                        !(tileDictObj is Dictionary<string, object>))
                    {
                        continue;
                    }

                    var tileDict = (Dictionary<string, object>)tileDictObj;
                    object profitTimeObj;
                    if (!tileDict.TryGetValue(OldProfitTimestampKey, out profitTimeObj) ||
                        !(profitTimeObj is Double))
                    {
                        continue;
                    }

                    var oldProfitTime = (double)profitTimeObj;

                    // A tick is 100 ns, so 0.0000001 turns ticks into seconds; the result is the
                    // timestamp's offset from now, negative if it lies in the past.
                    var baseTimeInSeconds = oldProfitTime - (DateTime.UtcNow.Ticks * 0.0000001); // Convert time ticks to seconds

                    var elapsedTicks = DateTime.UtcNow.Ticks - startTicks;
                    var totalTime = baseTime + elapsedTicks;
                    var totalTimeInSeconds = totalTime * 0.0000001; // Convert time ticks to seconds

                    // The same offset is applied to the current game time: a timestamp 30 s in the
                    // past, with the game clock at 500 s, becomes 470.
                    var newProfitTime = baseTimeInSeconds + totalTimeInSeconds;

                    tileDict[NewProfitTimestampKey] = newProfitTime;
                    tileDict.Remove(OldProfitTimestampKey);
                }
            }
        }
    }
}

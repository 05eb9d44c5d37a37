/*
 * Corrects the stored count of gold spent on cash buildings, which had gold spent on cash exchange
 * added into it. The corrected count goes under a new key and the old key is removed. Nothing
 * happens if GameStats has no inner dictionary.
 */
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Storage;

namespace PELNEZAMigrator
{
    public class MigratorToVersion2 : IMigrator
    {
        private const string GameStatsKey = "GameStats";
        private const string DictionaryKey = "dictionary";

        private const string GoldSpent_CashExchangeKey = "GoldSpent_CashExchange";
        private const string OldGoldSpent_CashBuildingsKey = "GoldSpent_CashBuildings";
        private const string NewGoldSpent_CashBuildingKey = "GoldSpent_CashBuildings2";

        /// <summary>
        /// Returns a human-readable string describing the reason this migrator is necessary.
        /// </summary>
        public string MigrationReason
        {
            get { return "Gold spent on cash exchange was accidentally also added to the gold spent on cash buildings"; }
        }

        /// <summary>
        /// Performs the migration.
        /// </summary>
        public void Migrate(Dictionary<StorageLifecycle, Storage> storages)
        {
            var gameStorage = storages[StorageLifecycle.Game];
            var gameStatsData = gameStorage.GetDictionary(GameStatsKey);

            object dictionaryObject;
            if (gameStatsData.TryGetValue(DictionaryKey, out dictionaryObject) &&
                dictionaryObject is Dictionary<string, object>)
            {
                var dictionary = (Dictionary<string, object>)dictionaryObject;

                // The new key marks the fix as done, so a second run cannot subtract the exchange
                // gold twice.
                if (!dictionary.ContainsKey(NewGoldSpent_CashBuildingKey))
                {
                    // Missing entries count as 0; e.g. 500 stored with 120 spent on exchange gives
                    // 380.
                    int oldGoldSpent = dictionary.GetInt(OldGoldSpent_CashBuildingsKey, 0);
                    int goldSpentOnCashExchange = dictionary.GetInt(GoldSpent_CashExchangeKey, 0);
                    dictionary[NewGoldSpent_CashBuildingKey] = oldGoldSpent - goldSpentOnCashExchange;
                    // The corrected value replaces the old entry among the stats.
                    dictionary.Remove(OldGoldSpent_CashBuildingsKey);
                }
            }
        }
    }
}

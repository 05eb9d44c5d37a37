/*
 * Turns off the new expansion-cost feature for existing saves by setting FeatureEnabled to false
 * in the expansion cost properties of game storage.
 */
using System.Collections.Generic;
using IXBERO.Storage;

namespace PELNEZAMigrator
{
    public class MigratorToVersion5 : IMigrator
    {
        private const string ExpansionCostPropertiesKey = "PELNEZAExpansionCostProperties";
        private const string FeatureEnabledKey = "FeatureEnabled";

        /// <summary>
        /// Returns a human-readable string describing the reason this migrator is necessary.
        /// </summary>
        public string MigrationReason
        {
            get { return "New expansion costs have been added. These should only be enabled for new players. This migration disables the feature for existing players."; }
        }

        /// <summary>
        /// Performs the migration.
        /// </summary>
        public void Migrate(Dictionary<StorageLifecycle, Storage> storages)
        {
            var gameStorage = storages[StorageLifecycle.Game];
            var expansionCostDictionary = gameStorage.GetDictionary(ExpansionCostPropertiesKey);
            // The write has no condition, so it overwrites any stored value, and running it again
            // gives the same result.
            expansionCostDictionary[FeatureEnabledKey] = false;
        }
    }
}

/*
 * Adds the UseGeneratedLevelSystem flag to the inner dictionary of GameState. The flag is true
 * only when the stored Level is above 99. A flag that is already present is left unchanged.
 */
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Storage;

namespace PELNEZAMigrator
{
    public class MigratorToVersion3 : IMigrator
    {
        private const string DictionaryKey = "dictionary";

        /// <summary>
        /// Returns a human-readable string describing the reason this migrator is necessary.
        /// </summary>
        public string MigrationReason
        {
            get { return "Implemented a new level cap, which is only used for players under level 100."; }
        }

        /// <summary>
        /// Performs the migration.
        /// </summary>
        public void Migrate(Dictionary<StorageLifecycle, Storage> storages)
        {
            var gameStorage = storages[StorageLifecycle.Game];
            var gameStateDictionary = gameStorage.GetDictionary("GameState");

            object dictionaryObject;
            if (gameStateDictionary.TryGetValue(DictionaryKey, out dictionaryObject) &&
                dictionaryObject is Dictionary<string, object>)
            {
                var dictionary = (Dictionary<string, object>)dictionaryObject;

                if (!dictionary.ContainsKey("UseGeneratedLevelSystem"))
                {
                    // A missing Level defaults to 1, which gives false; Level 100 gives true.
                    dictionary["UseGeneratedLevelSystem"] = dictionary.GetInt("Level", 1) > 99;
                }
            }
        }
    }
}

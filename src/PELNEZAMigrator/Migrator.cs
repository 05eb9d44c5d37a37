using System;
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Storage;
using UnityEngine;

namespace PELNEZAMigrator
{
    /// <summary>
    /// Brings a save up to the current data version. The version reached is kept in Forever
    /// storage, so each migrator runs once per save; a new game starts at the current version.
    /// </summary>
    public static class Migrator
    {
        private const string DataVersionKey = "DataVersion";

        private static readonly IMigrator[] Migrators =
        {
            new MigratorToVersion1(),
            new MigratorToVersion2(),
            new MigratorToVersion3(),
            new MigratorToVersion4(),
            new MigratorToVersion5()
        };

        /// <summary>
        /// Runs the migrators that the save has not had yet and saves the result.
        /// </summary>
        /// <returns>The reasons of the migrations run, in order.</returns>
        public static List<string> Migrate()
        {
            var storages = new Dictionary<StorageLifecycle, Storage>();
            foreach (StorageLifecycle lifecycle in Enum.GetValues(typeof(StorageLifecycle)))
                storages[lifecycle] = Storage.Get(lifecycle);

            var forever = storages[StorageLifecycle.Forever].Root;
            // A save that never got a version is either new (nothing to migrate) or older than
            // the first migrator.
            int version = forever.GetInt(DataVersionKey, storages[StorageLifecycle.Game].Root.Count == 0 ? Migrators.Length : 0);

            var reasons = new List<string>();
            for (; version < Migrators.Length; version++)
            {
                Debug.LogFormat("Migrating to data version {0}: {1}", version + 1, Migrators[version].MigrationReason);
                Migrators[version].Migrate(storages);
                reasons.Add(Migrators[version].MigrationReason);
            }

            if (reasons.Count > 0)
            {
                forever[DataVersionKey] = version;
                Storage.SaveAll();
            }
            else if (!forever.ContainsKey(DataVersionKey))
            {
                // A new game keeps its game storage unsaved, so it still counts as a new install.
                forever[DataVersionKey] = version;
                Storage.SaveLifecycle(StorageLifecycle.Forever);
            }

            return reasons;
        }
    }
}

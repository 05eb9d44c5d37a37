/*
 * Migrates data across storages keyed by StorageLifecycle and states a MigrationReason.
 */
using System.Collections.Generic;
using IXBERO.Storage;

namespace PELNEZAMigrator
{
	public interface IMigrator
	{
		string MigrationReason { get; }

		void Migrate(Dictionary<StorageLifecycle, Storage> storages);
	}
}

/*
 * Removes the building-intro activity from the current festival's saved activities. It walks
 * FestivalSystemManager, FestivalDirector, CurrentFestival and CurrentPhase down to the
 * FestivalActivities list. If any level is missing, it stops without a change.
 */
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Storage;

namespace PELNEZAMigrator
{
    public class MigratorToVersion4 : IMigrator
    {
        private const string FestivalSystemManagerKey = "FestivalSystemManager";
        private const string FestivalDirectorKey = "FestivalDirector";
        private const string CurrentFestivalKey = "CurrentFestival";
        private const string CurrentPhaseKey = "CurrentPhase";
        private const string FestivalActivitiesKey = "FestivalActivities";
        private const string FestivalActivityBaseKeyKey = "FestivalActivityBaseKey";
        private const string FestivalBuildingIntroValue = "funFairFestival1_building_intro";

        /// <summary>
        /// Returns a human-readable string describing the reason this migrator is necessary.
        /// </summary>
        public string MigrationReason
        {
            get { return "Removed the FestivalBuildingIntro implementation, resulting in a NotImplementedException for funFairFestival1_building_intro."; }
        }

        /// <summary>
        /// Performs the migration.
        /// </summary>
        public void Migrate(Dictionary<StorageLifecycle, Storage> storages)
        {
            var gameStorage = storages[StorageLifecycle.Game];
            var fsmDictionary = gameStorage.GetDictionary(FestivalSystemManagerKey);

            // The same out variable is reused to hold the value found at each level.
            object current;
            if (fsmDictionary.TryGetValue(FestivalDirectorKey, out current))
            {
                // The casts are unchecked, so a value of another type at any level throws
                // InvalidCastException.
                var directorDictionary = (Dictionary<string, object>)current;

                if (directorDictionary.TryGetValue(CurrentFestivalKey, out current))
                {
                    var festivalDictionary = (Dictionary<string, object>)current;

                    if (festivalDictionary.TryGetValue(CurrentPhaseKey, out current))
                    {
                        var phaseDictionary = (Dictionary<string, object>)current;

                        if (phaseDictionary.TryGetValue(FestivalActivitiesKey, out current))
                        {
                            var activities = (List<object>)current;
                            // An activity without a base key is read as an empty string and is
                            // kept; only exact matches with the intro key are removed.
                            activities.RemoveAll((activity) => (string)((Dictionary<string, object>)activity).Get<string, object>(FestivalActivityBaseKeyKey, string.Empty) == FestivalBuildingIntroValue);
                        }
                    }
                }
            }
        }
    }
}

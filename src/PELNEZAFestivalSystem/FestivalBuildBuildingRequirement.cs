/*
 * Festival requirement met once the game stats report at least one building with the configured
 * name. One constructor builds it from properties and a phase, the other restores it from storage,
 * and both hand everything to the base class.
 */
using PELNEZA;
using UnityEngine;
using PELNEZA.Translation;
using IXBERO.Core;

namespace PELNEZAFestivalSystem
{
    public class FestivalBuildBuildingRequirement : FestivalBuildingRequirement
    {
        public FestivalBuildBuildingRequirement(FestivalBuildBuildingRequirementProperties festivalBuildBuildingRequirementProperties, FestivalPhase festivalPhase)
        : base(festivalBuildBuildingRequirementProperties, festivalPhase) { }

        public FestivalBuildBuildingRequirement(StorageDictionary storage, FestivalBuildBuildingRequirementProperties properties) : base(storage, properties)
        {
        }

        public override bool IsCompleted
        {
            get
            {
                // Unmet while PELNEZAGameStats is unavailable, rather than guessing from no data.
                if (!PELNEZAGameStats.IsAvailable) return false;
                // Counts the name across all game stats rather than per island, so a count of 1 or
                // more passes and 0 fails.
                return PELNEZAGameStats.Instance.NumberOf(Props.BuildingName) > 0;
            }
        }
    }
}

/*
 * Festival requirement that passes when game stats show none of the configured building, or when a
 * matching building on the current island is constructed. It reads as unmet while stats are
 * unavailable, and both constructors only forward to the base class.
 */
using PELNEZA;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem
{
    public class FestivalNotBuildBuildingRequirement : FestivalBuildingRequirement
    {
        public FestivalNotBuildBuildingRequirement(FestivalNotBuildBuildingRequirementProperties festivalNotBuildBuildingRequirementProperties, FestivalPhase festivalPhase) :
        base(festivalNotBuildBuildingRequirementProperties, festivalPhase)
        {
        }
        public FestivalNotBuildBuildingRequirement(StorageDictionary storage, FestivalNotBuildBuildingRequirementProperties properties) : base(storage, properties)
        {
        }

        public override bool IsCompleted
        {
            get
            {
                if (!PELNEZAGameStats.IsAvailable) return false;

                // A count of 0 settles the result at once, without looking at any island.
                if (PELNEZAGameStats.Instance.NumberOf(Props.BuildingName) == 0) return true;

                if (CurrentIsland != null)
                {
                    // Reached only when the count is above 0, and only the first
                    // IsFestivalBuilding match is checked.
                    var buildingOnIsland = CurrentIsland.BuildingsOnIsland.Find(IsFestivalBuilding);

                    if (buildingOnIsland != null && buildingOnIsland.IsConstructed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}

/*
 * Festival requirement met when the current island holds a building matching IsFestivalBuilding
 * and that building is constructed. With no current island, or no match, it stays unmet. Both
 * constructors only forward to the base class, one from properties and a phase, one from storage.
 */
using PELNEZA;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem
{
    public class FestivalConstructedBuildingRequirement : FestivalBuildingRequirement
    {
        public FestivalConstructedBuildingRequirement(FestivalConstructedBuildingRequirementProperties festivalConstructedBuildingRequirementProperties, FestivalPhase festivalPhase) :
        base(festivalConstructedBuildingRequirementProperties, festivalPhase)
        {
        }
        public FestivalConstructedBuildingRequirement(StorageDictionary storage, FestivalConstructedBuildingRequirementProperties properties) : base(storage, properties)
        {
        }

        public override bool IsCompleted
        {
            get
            {
                if (CurrentIsland != null)
                {
                    // Find returns only the first match, so a later constructed match is never
                    // looked at.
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

/*
 * A phase-transition requirement naming one building, read from balance data under "buildingName"
 * with "unknown" as its fallback value.
 */
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalBuildingRequirement", false)]
    public class FestivalBuildingRequirementProperties : FestivalPhaseTransitionRequirementProperties
    {
        private const string BuildingNameKey = "buildingName";

        public FestivalBuildingRequirementProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            // The false flag pairs with the attribute below, which leaves RequiredKey at its
            // default; optional reads elsewhere pass true.
            BuildingName = GetProperty<string>(BuildingNameKey, "unknown", false);
        }

        [BalanceProperty(BuildingNameKey)]
        public string BuildingName { get; private set; }
    }
}

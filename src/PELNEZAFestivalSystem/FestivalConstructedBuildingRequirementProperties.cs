/*
 * Concrete requirement property class tagged "festivalConstructedBuildingReq". It adds no members
 * and forwards the dictionary and base key to FestivalBuildingRequirementProperties.
 */
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalConstructedBuildingReq", skipNullCheck: false)]
    public class FestivalConstructedBuildingRequirementProperties : FestivalBuildingRequirementProperties
    {
        public FestivalConstructedBuildingRequirementProperties( CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey) { }
    }
}

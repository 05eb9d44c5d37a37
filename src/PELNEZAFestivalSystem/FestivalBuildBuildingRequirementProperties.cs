/*
 * Concrete requirement property class tagged "festivalBuildBuildingReq". It adds no members and
 * forwards the dictionary and base key to FestivalBuildingRequirementProperties.
 */
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalBuildBuildingReq", skipNullCheck: false)]
    public class FestivalBuildBuildingRequirementProperties : FestivalBuildingRequirementProperties
    {
        public FestivalBuildBuildingRequirementProperties( CombinedPropertiesDictionary propsDict, string baseKey ) : base(propsDict, baseKey) { }
    }
}

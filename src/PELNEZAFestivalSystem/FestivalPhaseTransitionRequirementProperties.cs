/*
 * Abstract property class for phase transition requirements, tagged
 * "festivalPhaseTransitionRequirement", which passes the dictionary and base key unchanged to
 * BaseProperties.
 */
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalPhaseTransitionRequirement", skipNullCheck: false)]
    public abstract class FestivalPhaseTransitionRequirementProperties : BaseProperties
    {
        public FestivalPhaseTransitionRequirementProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey) { }
    }
}

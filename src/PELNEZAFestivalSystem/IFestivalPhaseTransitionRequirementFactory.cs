/*
 * Creates a FestivalPhaseTransitionRequirement from its properties with a festival and phase, or
 * from a StorageDictionary and Properties; the storage overload gets no festival or phase, while
 * ResolvePhaseTransitionRequirementDependencies receives both.
 */
namespace PELNEZAFestivalSystem
{
	public interface IFestivalPhaseTransitionRequirementFactory
	{
		FestivalPhaseTransitionRequirement CreatePhaseTransitionRequirement(FestivalPhaseTransitionRequirementProperties festivalPhaseTransitionRequirementProperties, Festival festival, FestivalPhase festivalPhase);
		FestivalPhaseTransitionRequirement CreatePhaseTransitionRequirement(PELNEZA.StorageDictionary storage, Properties properties);
		void ResolvePhaseTransitionRequirementDependencies(FestivalPhaseTransitionRequirement festivalPhaseTransitionRequirement, Festival festival, FestivalPhase festivalPhase);
	}
}
